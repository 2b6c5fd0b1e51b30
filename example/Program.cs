/*
 * Runs the game from standard input with no scene files: Register maps scene 0 to BuildMenu and
 * scene 1 to BuildGame, Main loads scene 0 and runs one frame, and each input line then becomes
 * frames through Step. The builders create objects and fill the scripts' public fields before any
 * of those scripts wakes, because a scene is built at the end of a frame and its Awake and Start
 * come in the next one. Step sets the held buttons and the pointer, or calls a method by
 * reflection through Click, then advances exactly one frame; only "wait" runs a different number
 * of frames.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part that the engine plays: builds scene 0 (menu) and scene 1 (game) in code, wiring
/// the scripts' public fields as the scenes would, then feeds standard input one line a frame.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Must come first: the frame that loads a scene looks up its builder by index, and an
        // index with no builder throws.
        Register();
        SceneManager.LoadScene(0);
        // No script exists yet, so this frame runs none; at its end it builds the menu, whose
        // Awake and Start run in the first frame driven by input.
        Engine.Frame();
        string line;
        while ((line = System.Console.ReadLine()) != null)
        {
            Step(line);
        }
    }

    public static void Register()
    {
        SceneManager.builders[0] = BuildMenu;
        SceneManager.builders[1] = BuildGame;
    }

    /// <summary>
    /// One line of input: the buttons held in one frame, "mouse X Y" for the pointer,
    /// "Type.Method [argument]" for a click on an on-screen button, or "wait N" for N empty frames.
    /// </summary>
    public static void Step(string line)
    {
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        // Held buttons last for one line only, so a button kept down over several frames must be
        // written on each line; a button that was not on the previous line counts as newly
        // pressed.
        Input.held.Clear();
        // Only a line of exactly two words beginning with wait; "wait 0" or a negative count runs
        // no frame, and nothing is held meanwhile.
        if (words.Length == 2 && words[0] == "wait")
        {
            for (int i = int.Parse(words[1]); i > 0; i--)
            {
                Engine.Frame();
            }
            return;
        }
        for (int i = 0; i < words.Length; i++)
        {
            if (words[i] == "mouse")
            {
                Input.mousePosition = new Vector3(float.Parse(words[i + 1]), float.Parse(words[i + 2]), 0);
                i += 2;
            }
            else if (words[i].Contains('.'))
            {
                // The next word, if any, is the argument, and the loop stops, so nothing after a
                // click is read; the call happens before the frame, with buttons named earlier
                // already held.
                Click(words[i], words.Length > i + 1 ? words[i + 1] : null);
                break;
            }
            else
            {
                Input.held.Add(words[i]);
            }
        }
        Engine.Frame();
    }

    /// <summary>
    /// Resolves the type by name in the assembly that holds GameManager, then its public method,
    /// and calls it on the first component of that type; a name that matches no type makes type
    /// null, and the next line throws.
    /// </summary>
    static void Click(string target, string argument)
    {
        string[] parts = target.Split('.');
        System.Type type = typeof(GameManager).Assembly.GetType(parts[0]);
        var method = type.GetMethod(parts[1]);
        // The text is converted to the method's first parameter type, for example "2" to the int
        // 2; with no argument the method gets no arguments.
        object[] arguments = argument == null ? null : new[] { System.Convert.ChangeType(argument, method.GetParameters()[0].ParameterType) };
        method.Invoke(Object.FindObjectOfType(type), arguments);
    }

    /// <summary>
    /// rect gives UI pieces a RectTransform; a null parent leaves the object at the root, and
    /// active false makes it start hidden.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true, bool rect = false)
    {
        GameObject g = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        g.transform.parent = parent?.transform;
        g.SetActive(active);
        return g;
    }

    static Text MakeText(string name, string text = null)
    {
        Text t = Make(name).AddComponent<Text>();
        if (text != null)
        {
            t.text = text;
        }
        return t;
    }

    static GameObject MakeLine(string name)
    {
        GameObject g = Make(name);
        g.AddComponent<LineRenderer>();
        g.AddComponent<EdgeCollider2D>();
        return g;
    }

    static void BuildMenu()
    {
        GameObject manager = Make("Audio Manager");
        manager.tag = "music";
        Audio audio = manager.AddComponent<Audio>();
        audio.sounds = new[] { new Sound { name = "Theme", clip = new AudioClip(), volume = 1, loop = true } };
        GameObject mute = Make("Mute", manager);
        mute.AddComponent<Image>();
        audio.mute = mute.AddComponent<Button>();
        audio.volOn = new Sprite { name = "Volume On" };
        audio.volMute = new Sprite { name = "Volume Mute" };
        manager.AddComponent<AudioPreserver>();

        GameObject menuObject = Make("Menu");
        Menu menu = menuObject.AddComponent<Menu>();
        menu.gs = menuObject.AddComponent<GameStatus>();
        menu.playButton = Make("Play Button");
        menu.scoreObject = MakeText("Score").gameObject;
        menu.scoreObjectText = MakeText("Score Label", "Score").gameObject;
        menu.highScoreObject = MakeText("High Score").gameObject;
        menu.highLevelObject = MakeText("High Level").gameObject;
        menu.menuHelpCanvas = Make("Menu Help", null, false);
        menu.resetButton = Make("Reset Button");
        menu.resetConfirmation = Make("Reset Confirmation", null, false);
    }

    static void BuildGame()
    {
        Make("Main Camera").AddComponent<Camera>();

        MazeLoader ml = Make("Maze Loader").AddComponent<MazeLoader>();
        ml.wall = MakeLine("Wall");
        ml.finish = Make("Finish");
        ml.distanceIndex = Make("Distance Index");
        ml.distanceIndexCanvas = Make("Distance Canvas").transform;
        ml.pathPoint = Make("Path Point");
        ml.pieceBackground = Make("Piece Background", null, true, true);
        ml.pieceCutout = Make("Piece Cutout", null, true, true);
        ml.pathJoker = Make("Path Joker");
        ml.pathJoker.AddComponent<LineRenderer>();

        GameObject managerObject = Make("Game Manager");
        GameManager gm = managerObject.AddComponent<GameManager>();
        gm.gs = managerObject.AddComponent<GameStatus>();
        gm.nextLevelCanvas = Make("Next Level", null, false);
        gm.live2 = Make("Life 2");
        gm.live3 = Make("Life 3");
        gm.clockwiseArrow = Make("Clockwise Arrow");
        gm.cClockwiseArrow = Make("Counter Clockwise Arrow");
        gm.vertFlipArrow = Make("Vertical Flip Arrow");
        gm.horFlipArrow = Make("Horizontal Flip Arrow");
        gm.translateArrow = Make("Translate Arrow");
        gm.joker1 = Make("Joker 1");
        gm.joker2 = Make("Joker 2");
        gm.joker3 = Make("Joker 3");
        gm.JokerSelectionCanvas = Make("Joker Selection", null, false);
        // Both buttons sit under the inactive joker selection panel, so they stay inactive in the
        // hierarchy until that panel is activated.
        gm.pathJokerButton = Make("Path Joker Button", gm.JokerSelectionCanvas);
        gm.shiftJokerButton = Make("Cast Joker Button", gm.JokerSelectionCanvas);
        gm.helpCanvas = Make("Help", null, false);
        gm.mouseControls = Make("Mouse Controls", null, false);
        gm.controlCanvas = Make("Controls");
        gm.levelText = MakeText("Level", "Level 1");
        gm.scoreText = MakeText("Score", "Score: 0");

        Character character = Make("Character").AddComponent<Character>();
        // The two scripts point at each other, and both links are set before either one's Awake
        // runs.
        character.gameManager = gm;
        gm.character = character;

        Draw draw = Make("Draw").AddComponent<Draw>();
        draw.linePrefab = MakeLine("Line");
        draw.linePos = new List<Vector2>();
    }
}
