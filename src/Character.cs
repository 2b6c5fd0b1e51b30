/*
 * Moves the player marker one maze cell per call, refusing walls and direct reversals, then checks
 * the new cell: collecting an unvisited path spot raises the temporary score, reaching the end
 * point sets the win flag, and walls ahead and on both sides cost a life. Start must run before
 * Move because it caches the shared loader, line and algorithm instances and the cell-sized step
 * vectors.
 */
using System.Timers;
using UnityEngine;

public class Character : MonoBehaviour
{

    public GameManager gameManager;

    private LineManager lm;
    private MazeLoader ml;
    private HuntAndKillMazeAlgorithm hkma;

    private int orientation;
    private int row;
    private int column;

    private Vector3 vertical;
    private Vector3 horizontal;

    /// <summary>
    /// GameManager calls this again after a lost life and on a new level, so it resets the cell
    /// indices and orientation and rebuilds the step vectors from the current cell size.
    /// </summary>
    public void Start()
    {

        row = 0;
        column = 0;
        orientation = 0;

        ml = MazeLoader.mazeLoader;
        lm = LineManager.lineManager;

        // Centres the marker in the bottom-left cell, half a cell size in from the corner on each
        // axis.
        transform.position = ml.bottomLeftCorner + new Vector3(ml.size / 2f, ml.size / 2f, 0);
        transform.localScale = new Vector3(ml.size / 5f, -ml.size / 5f, 0);
        transform.rotation = Quaternion.identity;

        vertical = new Vector3(0, ml.size, 0);
        horizontal = new Vector3(ml.size, 0, 0);

        hkma = HuntAndKillMazeAlgorithm.hKAlgo;

    }
    /// <summary>
    /// Moves the character based on the input direction.
    /// </summary>
    /// <param name="direction">0: Up. 1: Left. 2: Down. 3: Right.</param>
    public void Move(int direction)
    {
        // The orientation test blocks turning straight back; e.g. after moving up (0), a down (2)
        // request is ignored.
        if (direction == 0 && !lm.isWall(0, transform.position) && orientation != 2)
        {
            transform.position += vertical;
            column++;
            orientation = direction;
        }
        else if (direction == 1 && !lm.isWall(1, transform.position) && orientation != 3)
        {
            transform.position -= horizontal;
            row--;
            orientation = direction;
        }
        else if (direction == 2 && !lm.isWall(2, transform.position) && orientation != 0)
        {
            transform.position -= vertical;
            column--;
            orientation = direction;
        }
        else if (direction == 3 && !lm.isWall(3, transform.position) && orientation != 1)
        {
            transform.position += horizontal;
            row++;
            orientation = direction;
        }

            // Rotation is rebuilt from identity so it stays at orientation times 90 degrees, e.g.
            // 270 for right (3), instead of adding up over moves.
            transform.rotation = Quaternion.identity;
            transform.Rotate(0, 0, orientation * 90);

        TestForGameStatus();

    }

    /// <summary>
    /// Checks if the character has won or lost the game.
    /// </summary>
    private void TestForGameStatus()
    {
        Debug.Log("Row: " + row.ToString() + ", column: " + column.ToString());

        for (int i = 0; i < ml.numOfSpots; i++)
        {
            // A spot counts once: its cell in the generated path must match the current row and
            // column, and it must not be marked visited yet.
            if (row == hkma.path[ml.spots[i], 0] && column == hkma.path[ml.spots[i], 1] && !ml.visitedSpots[i])
            {
                ml.visitedSpots[i] = true;
                gameManager.tempScore++;
                gameManager.ShowScore();
                ml.mazeCells[row, column].pathPoint.SetActive(false);
            }
        }

        if (row == hkma.endPoint[0] && column == hkma.endPoint[1])
        {
            gameManager.gameWon = true;
            return;
        }
        // A life is lost only when the cell ahead and both neighbouring directions (orientation
        // plus and minus one) are walls, i.e. a dead end.
        if (lm.isWall(orientation, transform.position))
        {
            Debug.Log("Wall infront");
            if (lm.isWall(orientation + 1, transform.position))
            {
                Debug.Log("Wall on the left.");
                if (lm.isWall(orientation - 1, transform.position))
                {
                    Debug.Log("Wall on the right.");
                    gameManager.GameOver();
                }
            }
        }


    }

}
