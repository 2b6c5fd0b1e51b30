/*
 * Drives one play session: the player first orients and places a maze piece, then steers the
 * character through the maze. Update gates everything on pieceInPlace, showingHelp and gameWon;
 * while a piece is loose, ControlAndPlace plays a ten-frame rotation or flip and accepts placement
 * once it ends, and afterwards keys or on-screen buttons call Character.Move. Character reports
 * back through tempScore, ShowScore, gameWon and GameOver; a win tears down the maze and schedules
 * NewLevel, and a loss costs one of three lives and returns to placement. Best score and level are
 * stored through GameStatus.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Update raises this when it handles a win, one second before NewLevel runs, so NewLevel
    /// already sees the new number.
    /// </summary>
    private int level = 1;

    public GameStatus gs;

    public Character character;
    public GameObject nextLevelCanvas;
    public GameObject live2;
    public GameObject live3;
    public GameObject clockwiseArrow;
    public GameObject cClockwiseArrow;
    public GameObject vertFlipArrow;
    public GameObject horFlipArrow;
    public GameObject translateArrow;
    public GameObject joker1;
    public GameObject joker2;
    public GameObject joker3;
    public GameObject pathJokerButton;
    public GameObject shiftJokerButton;
    public GameObject JokerSelectionCanvas;
    public GameObject helpCanvas;
    public GameObject mouseControls;
    public GameObject controlCanvas;

    public Text levelText;
    public Text scoreText;
    
    /// <summary>
    /// Target sign of a flip on each axis, set when the flip starts and multiplied into every
    /// animation step.
    /// </summary>
    private int scaleY = 1;
    private int scaleX = 1;

    private MazePieces mp;
    private MazeLoader ml;

    private bool rotateLeft;
    private bool rotateRight;
    
    private bool flipping;
    private bool verticalFlip;
    
    /// <summary>
    /// False while the piece is still being oriented; true once it is placed or holds no wall,
    /// which unlocks character movement.
    /// </summary>
    private bool pieceInPlace;
    private bool showingHelp;

    public bool gameWon;

    /// <summary>
    /// Set by the UI button callbacks and cleared at the end of every Update, so each press is
    /// acted on at most once.
    /// </summary>
    public bool verticalFlipButtonBool;
    public bool horizontalFlipButtonBool;
    public bool clockwiseRotationButtonBool;
    public bool counterClockwiseRotationButtonBool;


    /// <summary>
    /// Points collected on the current level; added to score in NewLevel and set back to zero when
    /// a life is lost.
    /// </summary>
    public int tempScore;

    public int highScore;
    public int highLevel;
    public int score;
    private int lifes;
    private int jokers;

    // Above 10 no turn or flip is running.
    private int turns = 11;

    private int pieceOrientation;
    
    void Start()
    {
        ml = MazeLoader.mazeLoader;

        mp = ml.GetMazePiece();

        // pieceOrientation mirrors mp.rot; the rotation inputs change both together.
        pieceOrientation = mp.rot;

        Debug.Log("PieceOrientation is: " + pieceOrientation.ToString());

        nextLevelCanvas.SetActive(false);
        TurnOffSelectCanvas();

        tempScore = 0;
        score = 0;

        lifes = 3;
        jokers = 3;

        DisableAllArrows();
    }

    void Update()
    {

        // A piece with no wall needs no placement, so play goes straight to moving the character.
        if (!pieceInPlace && !mp.wallInPiece)
        {
            pieceInPlace = true;
        }
        
        if(gameWon)
        {
            Debug.Log("You Won!");
            nextLevelCanvas.SetActive(true);
            // NewLevel runs one second later while the next-level canvas shows; the maze, pieces
            // and path points are destroyed right away.
            Invoke("NewLevel", 1);
            Destroy(ml.mazeParent);
            Destroy(ml.piecesParent);
            Destroy(ml.pathPointParent);

            gameWon = false;
            pieceInPlace = false;
            level++;
            
        }
        if (!pieceInPlace && !showingHelp)
        {
            ControlAndPlace();
        }
        
        if (pieceInPlace && !gameWon && !showingHelp)
        {
            if (Input.GetButtonDown("Up"))
            {
                character.Move(0);
            }
            else if (Input.GetButtonDown("Down"))
            {
                character.Move(2);
            }
            else if (Input.GetButtonDown("Left"))
            {
                character.Move(1);
            }
            else if (Input.GetButtonDown("Right"))
            {
                Debug.Log("right");
                character.Move(3);
            }
        }
        verticalFlipButtonBool = horizontalFlipButtonBool = clockwiseRotationButtonBool = counterClockwiseRotationButtonBool = false;
    }

    /// <summary>
    /// Handles character movement.
    /// </summary>
    /// <param name="dir">0: Up. 1: Left. 2: Down. 3: Right.</param>
    public void MoveChar(int dir)
    {
        // Same gates as the keyboard path in Update, so the on-screen arrows do nothing during
        // placement, help or a win.
        if (pieceInPlace && !gameWon && !showingHelp)
        {
            switch (dir)
            {
                case 0:
                    character.Move(0);
                    break;
                case 1:
                    character.Move(1);
                    break;
                case 2:
                    character.Move(2);
                    break;
                case 3:
                    character.Move(3);
                    break;
            }
        }
    }
    /// <summary>
    /// Handles the situaction when the character hits the maze way.
    /// </summary>
    public void GameOver()
    {
        Debug.Log("Live Lost!");

        CheckHighScores();

        ResetControls(true);

        // Starting from three lives, this reaches zero on the third loss, which reloads scene 0
        // and skips the piece reset below.
        lifes--;
        tempScore = 0;
        ShowScore();
        ml.SetAllPathPointsActive();
        ml.SetAllPathPointsUnvisited();
        if (lifes == 0)
        {
            ml.DestroyAllPathPoints();
            Debug.Log("Game Over!");
            SceneManager.LoadScene(0);
            return;
        }

        // Reverses offSet before PieceShift, as placement does, then flips the piece at random so
        // it must be oriented and placed again.
        mp.offSet = -mp.offSet;
        mp.PieceShift();

        mp.RandomFlipping();
        pieceOrientation = mp.rot;
        pieceInPlace = false;


        // The character restarts half a second later through Invoke, after the matching life icon
        // is hidden.
        if (lifes == 2)
        {
            live3.SetActive(false);
            Invoke("CharStart", .5f);
        }
        if (lifes == 1)
        {
            live2.SetActive(false);
            Invoke("CharStart", .5f);
        }
    }

    private void CheckHighScores()
    {
        // GetVal yields 0 for keys never saved, so on a first run any score and level are
        // recorded.
        highScore = gs.GetVal("highScore");
        highLevel = gs.GetVal("highLevel");

        if (score > highScore)
        {
            highScore = score;
        }

        if (level > highLevel)
        {
            highLevel = level;
        }

        gs.SetScore(score);
        gs.SetHighScore(highScore);
        gs.SetHighLevel(highLevel);
    }

    private void CharStart()
    {
        character.Start();
    }
    private void NewLevel()
    {
        score += tempScore;
        tempScore = 0;

        ResetControls(true);

        nextLevelCanvas.SetActive(false);
        // Level was already raised, so the maze grows at levels 3, 5, 7 and so on; e.g. mazeSize 5
        // becomes 6 and the cell size 6/6 = 1, keeping the maze 6 units wide.
        if((level-1) % 2 == 0)
        {
            Debug.Log("Increased maze's size. <----------------------------- Find me");
            ml.mazeSize = ml.mazeRows = ml.mazeColumns = ml.mazeSize + 1;
            ml.size = 6f / ml.mazeSize;
        }
            // The maze is rebuilt before the character restarts, since Character.Start reads the
            // loader's cell size and bottom-left corner.
            ml.Start();
            character.Start();
            // The new piece is placed again; Update skips that when it holds no wall.
            pieceInPlace = false;

            pieceOrientation = mp.rot;
            // Rotating by the difference from the current z angle sets the background to exactly
            // rot times 90 degrees; e.g. rot 1 at 0 degrees turns it by 90.
            mp.pBGTransform.Rotate(0, 0, pieceOrientation * 90 - mp.pBGTransform.rotation.eulerAngles.z);
            levelText.text = "Level " + level.ToString();

        ShowScore();

    }

    /// <summary>
    /// true shows the control canvas and hides the mouse controls; false does the reverse.
    /// </summary>
    public void ResetControls(bool show)
    {
        if (show)
        {
            mouseControls.SetActive(false);
            controlCanvas.SetActive(true);
        }
        else
        {
            mouseControls.SetActive(true);
            controlCanvas.SetActive(false);
        }

    }

    /// <summary>
    /// Handles the piece placing and animation.
    /// </summary>
    void ControlAndPlace()
    {
            // Each step turns 9 degrees; turns runs from 1 to 10 on the frames after the input, so
            // a full turn is 90 degrees over ten frames.
            if (rotateLeft && turns <= 10)
            {
                mp.RotatePiece(9);
            }
            else if (rotateRight && turns <= 10)
            {
                mp.RotatePiece(-9);
            }
            else if (flipping && turns <= 10)
            {
                if (verticalFlip)
                {
                    // The factor goes from -0.8 at turns 1 through 0 at turns 5 to 1.0 at turns
                    // 10, each times scaleY, so the flip passes through zero and ends at scaleY.
                    mp.FlipPieceVertical((-5 + turns) / 5f * scaleY);
                    Debug.Log("Flipping vertically with the value: " + ((-5 + turns) / 5f * scaleY).ToString());
                }
                else
                {
                    mp.FlipPieceHorizontal((-5 + turns) / 5f * scaleX);
                    Debug.Log("Flipping horizontally with the value: " + ((-5 + turns) / 5f * scaleX).ToString());
                }
            }
            else if (verticalFlipButtonBool || Input.GetButtonDown("Up") || Input.GetButtonDown("Down"))
            {
                // Starting an animation resets turns to 0 and clears the flags of the other
                // animation kinds.
                flipping = true;
                verticalFlip = true;
                rotateLeft = false;
                rotateRight = false;
                turns = 0;

                vertFlipArrow.SetActive(true);
                Invoke("DisableAllArrows", .3f);

            // An odd rot means a quarter turn, so the x scale is used; the sign is inverted so the
            // flip ends opposite the current scale, e.g. 1 becomes -1.
            if (mp.rot % 2 == 0)
            {
                scaleY = -(int)mp.piecesParent.transform.localScale.y;
            }
            else
            {
                scaleY = -(int)mp.piecesParent.transform.localScale.x;
            }
            }
            else if (horizontalFlipButtonBool || Input.GetButton("Shift") && (Input.GetButtonDown("Left") || Input.GetButtonDown("Right")))
            {
                flipping = true;
                verticalFlip = false;
                rotateLeft = false;
                rotateRight = false;
                turns = 0;

                horFlipArrow.SetActive(true);
                Invoke("DisableAllArrows", .3f);

            // Same axis choice as the vertical flip, with x and y swapped.
            if (mp.rot % 2 == 0)
            {
                scaleX = -(int)mp.piecesParent.transform.localScale.x;
            }
            else
            {
                scaleX = -(int)mp.piecesParent.transform.localScale.y;
            }
            }
            else if (counterClockwiseRotationButtonBool || Input.GetButtonDown("Left"))
            {
                // Shift with Left or Right is caught by the horizontal flip branch above, so plain
                // Left rotates counter-clockwise and raises rot by one, while Right lowers it.
                flipping = false;
                rotateLeft = true;
                rotateRight = false;
                turns = 0;
                pieceOrientation += 1;
                mp.rot += 1;

                cClockwiseArrow.SetActive(true);
                Invoke("DisableAllArrows", .3f);
            }
            else if (clockwiseRotationButtonBool || Input.GetButtonDown("Right"))
            {
                flipping = false;
                rotateLeft = false;
                rotateRight = true;
                turns = 0;
                pieceOrientation -= 1;
                mp.rot -= 1;

                clockwiseArrow.SetActive(true);
                Invoke("DisableAllArrows", .3f);
            }


            // Placement waits until a running turn or flip has ended.
            if (Input.GetButtonDown("PlacePiece") && turns > 10)
            {
                // Same steps as PlacePiece, for the keyboard: hides the cutout, the background and
                // both joker aids, then unlocks movement.
                mp.offSet = -mp.offSet;
                mp.PieceShift();
                ml.pieceCutout.SetActive(false);
                ml.pieceBackground.SetActive(false);

                pieceInPlace = true;
                ml.pathJoker.SetActive(false);
                ml.showingPathJoker = false;

                Destroy(ml.pieceCast);
                ml.showingCastJoker = false;

                translateArrow.SetActive(true);
                Invoke("DisableAllArrows", .3f);

                Debug.Log("Placing the piece.");
            }

        // turns stops at 11, the idle value, so the animation branches above stay off until new
        // input resets it.
        if(turns <= 10)
        {
            turns++;
        }

        //Adjust the cast piece local position.
        if (ml.pieceCast != null)
        {
            // Keeps the cast joker's copy at the piece's original position on every frame.
            ml.pieceCast.transform.position = mp.pieceOriginalPos;
        }
        
    }

    public void verticalFlipButton()
    {
        verticalFlipButtonBool = true;
        Debug.Log("buttttooooooonnnnn");
    }

    public void horizontalFlipButton()
    {
        horizontalFlipButtonBool = true;
        Debug.Log("buttttooooooonnnnn");
    }

    public void clockwiseRotationButton()
    {
        clockwiseRotationButtonBool = true;
        Debug.Log("buttttooooooonnnnn");
    }

    public void counterClockwiseRotationButton()
    {
        counterClockwiseRotationButtonBool = true;
        Debug.Log("buttttooooooonnnnn");
    }
    public void ShowScore()
    {
        scoreText.text = "Score: " + (score + tempScore).ToString();
    }

    private void DisableAllArrows()
    {
        clockwiseArrow.SetActive(false);
        cClockwiseArrow.SetActive(false);
        vertFlipArrow.SetActive(false);
        horFlipArrow.SetActive(false);
        translateArrow.SetActive(false);
    }
    /// <summary>
    /// Activates a marked path for one level.
    /// </summary>
    public void PathJoker()
    {
        Debug.Log("Calling path joker function.");
        if (!pieceInPlace && !ml.showingPathJoker)
        {
            ml.pathJoker.SetActive(true);
            ml.showingPathJoker = true;
            // Only showing the path spends a joker; hiding it again refunds nothing.
            jokers--;
            Debug.Log("You used a path joker!");
        }
        else if (ml.showingPathJoker)
        {
            ml.pathJoker.SetActive(false);
            ml.showingPathJoker = false;
        }

        CheckJokers();
    }

    /// <summary>
    /// Activates a cast background of the piece pattern to aid the placement.
    /// </summary>
    public void CastJoker()
    {
        Debug.Log("Calling cast joker function.");
        if (!pieceInPlace && !ml.showingCastJoker)
        {
            ml.CastPiece();
            jokers--;
            Debug.Log("You used a cast joker!");
        }

        CheckJokers();
    }

    /// <summary>
    /// Controls the jokers and their buttons.
    /// </summary>
    private void CheckJokers()
    {
        // Icons hide from the third down as jokers fall to 2, 1 and 0; at 0 both joker buttons
        // hide too.
        if (jokers == 2)
        {
            joker3.SetActive(false);
        }
        if (jokers == 1)
        {
            joker2.SetActive(false);
        }
        if (jokers == 0)
        {
            joker1.SetActive(false);
            pathJokerButton.SetActive(false);
            shiftJokerButton.SetActive(false);
        }

        TurnOffSelectCanvas();
    }

    /// <summary>
    /// Shows the buttons for the 2 different kinds of jokers (path and cast).
    /// </summary>
    public void SelectJoker()
    {
        JokerSelectionCanvas.SetActive(true);
    }
    public void TurnOffSelectCanvas()
    {
        JokerSelectionCanvas.SetActive(false);
    }

    /// <summary>
    /// Either shows a help canvas or hides it, depending on its current state.
    /// </summary>
    public void Help()
    {
        // While showingHelp is true, Update blocks both placement and movement.
        if (showingHelp)
        {
            helpCanvas.SetActive(false);
            showingHelp = false;
            Debug.Log("Hiding the instructions.");
        }
        else
        {
            helpCanvas.SetActive(true);
            showingHelp = true;
            Debug.Log("Showing the instructions.");
        }
    }

    /// <summary>
    /// Tels the MazePieces to place the piece and in effect shifts the piece 
    /// to its destination place in the maze, then starts the maze game play mechanics.
    /// </summary>
    public void PlacePiece()
    {
        // Ignored while a turn or flip is still animating, i.e. while turns is 10 or less.
        if (turns <= 10)
        {
            return;
        }
        mp.offSet = -mp.offSet;
        mp.PieceShift();
        ml.pieceCutout.SetActive(false);
        ml.pieceBackground.SetActive(false);

        pieceInPlace = true;
        ml.pathJoker.SetActive(false);
        ml.showingPathJoker = false;

        Destroy(ml.pieceCast);
        ml.showingCastJoker = false;

        translateArrow.SetActive(true);
        Invoke("DisableAllArrows", .3f);

        Debug.Log("Placing the piece.");
    }

}
