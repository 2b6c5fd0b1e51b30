using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in holds global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the start's scenes and input, as the start does.</summary>
public static class Play
{
    public static readonly string[] keys = { "Up", "Left", "Down", "Right" };
    static readonly int[] rowStep = { 0, -1, 0, 1 }, columnStep = { 1, 0, -1, 0 };

    public static MazeLoader ml => MazeLoader.mazeLoader;
    public static MazePieces mp => ml.GetMazePiece();
    public static GameManager gm => Find<GameManager>();

    public static T Find<T>() where T : Object => (T)Object.FindObjectOfType(typeof(T));

    public static void Load(int scene)
    {
        Program.Register();
        SceneManager.LoadScene(scene);
        Step("");
        Step("");
    }

    public static void Step(string line) => Program.Step(line);

    /// <summary>A game scene whose piece holds walls, so it must be placed.</summary>
    public static void LoadGameWithPiece()
    {
        do
        {
            Load(1);
        } while (!mp.wallInPiece);
    }

    /// <summary>The turn from one angle to another, in -180..180 degrees.</summary>
    public static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

    public static Vector3 Center(int r, int c) => ml.bottomLeftCorner + new Vector3((r + .5f) * ml.size, (c + .5f) * ml.size, 0);

    public static Vector3 Figure => gm.character.transform.position;

    public static bool Open(int r, int c, int direction) => !LineManager.lineManager.isWall(direction, Center(r, c));

    /// <summary>Turns the piece until rot is a multiple of 4, mirrors back each axis at -1, places it.</summary>
    public static void FixPiece()
    {
        if (!mp.wallInPiece) return;
        for (int turn = 0; turn < 4 && mp.rot % 4 != 0; turn++)
        {
            Step("Left");
            Step("wait 10");
        }
        if (mp.piecesParent.transform.localScale.y < 0)
        {
            Step("Up");
            Step("wait 10");
        }
        if (mp.piecesParent.transform.localScale.x < 0)
        {
            Step("Shift Left");
            Step("wait 10");
        }
        Step("PlacePiece");
    }

    /// <summary>The directions from (0,0) to the cell, traced back through the distances.</summary>
    public static List<int> Route(int r, int c)
    {
        var route = new List<int>();
        for (int steps = 0; (r != 0 || c != 0) && steps < 100; steps++)
        {
            for (int d = 0; d < 4; d++)
            {
                if (Open(r, c, d) && ml.mazeCells[r + rowStep[d], c + columnStep[d]].distanceFromStart == ml.mazeCells[r, c].distanceFromStart - 1)
                {
                    route.Insert(0, (d + 2) % 4);
                    r += rowStep[d];
                    c += columnStep[d];
                    break;
                }
            }
        }
        return route;
    }

    public static void Walk(IEnumerable<int> route)
    {
        foreach (int d in route)
        {
            Step(keys[d]);
            Step("");
        }
    }

    /// <summary>A cell other than the start and the end with one open side, or null.</summary>
    public static int[] DeadEnd()
    {
        for (int r = 0; r < ml.mazeRows; r++)
            for (int c = 0; c < ml.mazeColumns; c++)
                if ((r != 0 || c != 0) && !ml.mazeCells[r, c].isEnd && Enumerable.Range(0, 4).Count(d => Open(r, c, d)) == 1)
                    return new[] { r, c };
        return null;
    }

    /// <summary>True when the walls stand where the cells' wall fields say.</summary>
    public static bool WallsMatchCells()
    {
        for (int r = 0; r < ml.mazeRows; r++)
            for (int c = 0; c < ml.mazeColumns; c++)
                if (Open(r, c, 0) != (ml.mazeCells[r, c].eastWall == null) || Open(r, c, 3) != (ml.mazeCells[r, c].southWall == null))
                    return false;
        return true;
    }
}
