/*
 * Lifts a square block of walls from the middle of the maze into a separate parent, moves it aside
 * and lets it be turned and flipped as a puzzle piece. CreateMazePieces reads the shared
 * LineManager and MazeLoader instances, so the maze cells must already be built. It sizes and
 * centres the block, then PieceShift reparents the block's walls and moves them by offSet.
 * RotatePiece and the flip methods change both the wall parent and the background, and rot counts
 * quarter turns so flips pick the right local axis.
 */
using UnityEngine;

public class MazePieces
{
    public int numOfPieces, rot;
    int p, pieceSize, startingPoint;
    public Vector3 offSet, pieceOriginalPos;
    public LineManager lm;
    public MazeLoader ml;
    GameObject pieceBackground, pieceCutout;

    [HideInInspector] public RectTransform pBGTransform, pCOTransform;

    MazeCell cell;
    int[,] shiftedSpots;

    public GameObject piecesParent;

    public bool wallInPiece; // True means there is at least one wall in current piece

    public void CreateMazePieces()
    {
        rot = 0;
        lm = LineManager.lineManager;
        ml = MazeLoader.mazeLoader;
        pieceBackground = ml.pieceBackground;
        pieceCutout = ml.pieceCutout;
        piecesParent = ml.piecesParent;
        pCOTransform = pieceCutout.GetComponent<RectTransform>();
        pBGTransform = pieceBackground.GetComponent<RectTransform>();

        // Sets piece size to always match half the maze.
        pieceSize = ml.mazeSize / 2;

        // pieceSize halves mazeSize by integer division, and startingPoint centres the block.
        // mazeSize 3 gives one cell at (1, 1), and mazeSize 6 gives 3 by 3 cells from 2 to 4.
        startingPoint = ml.mazeSize / 2 - pieceSize / 2;
        


        // Starting point for piece, pieces will always start in the middle
        pieceOriginalPos = (ml.mazeCells[startingPoint, startingPoint].distance.transform.position + ml.mazeCells[startingPoint+pieceSize-1, startingPoint+pieceSize-1].distance.transform.position) / 2;

        // How far over to start piece from the left side of the screen
        offSet = new Vector3(4, 0, 0) - pieceOriginalPos;
        // pieceOriginalPos is the midpoint of the first and last cell centres, which is the
        // block's centre, and offSet carries that centre to (4, 0, 0). The parent is placed there
        // before PieceShift, so reparented walls keep their world positions and one later move by
        // offSet shifts the whole block.
        piecesParent.transform.position = pieceOriginalPos;
        PieceShift();



    }

    /// <summary>
    /// Sizes the cutout and background to the block. For each cell it reapplies SetLinePoints and
    /// reparents every wall whose reference is non-null, recording the cell in shiftedSpots row by
    /// row.
    /// </summary>
    public void PieceShift()
    {
        shiftedSpots = new int[pieceSize * pieceSize, 2];
        int i;
        int r, c;
        int spot = 0;
        pieceCutout.SetActive(true);
        pieceCutout.transform.position = pieceOriginalPos;
        // Both squares are pieceSize cells wide, so pieceSize 3 with size 1 gives 3 by 3 units.
        pCOTransform.sizeDelta = new Vector2(ml.size * pieceSize, ml.size * pieceSize);
        pieceBackground.SetActive(true);
        pBGTransform.sizeDelta = new Vector2(ml.size * pieceSize, ml.size * pieceSize);


        // Iterate over each row
        for (i = 0; i < pieceSize; i++)
        {
            r = startingPoint + i;
            // Iterate over columns
            for (int j = 0; j < pieceSize; j++)
            {
                c = startingPoint + j;
                // Set West Wall
                if (ml.mazeCells[r, c].westWall != null)
                {
                    lm.SetLinePoints(1, ml.mazeCells[r, c].westWall.transform.position + offSet, r, c);
                    ml.mazeCells[r, c].westWall.transform.parent = piecesParent.transform;
                    Debug.Log("West wall " + r + ", " + c + ", shifted to: " + (ml.mazeCells[r, c].westWall.transform.position + offSet));
                }

                // Set East wall
                if (ml.mazeCells[r, c].eastWall != null)
                {
                    lm.SetLinePoints(3, ml.mazeCells[r, c].eastWall.transform.position + offSet, r, c);
                    ml.mazeCells[r, c].eastWall.transform.parent = piecesParent.transform;
                    Debug.Log("East wall " + r + ", " + c + ", shifted to: " + (ml.mazeCells[r, c].eastWall.transform.position + offSet));
                }

                // Set North wall
                if (ml.mazeCells[r, c].northWall != null)
                {
                    lm.SetLinePoints(0, ml.mazeCells[r, c].northWall.transform.position + offSet, r, c);
                    ml.mazeCells[r, c].northWall.transform.parent = piecesParent.transform;
                    Debug.Log("North wall " + r + ", " + c + ", shifted to: " + (ml.mazeCells[r, c].northWall.transform.position + offSet));

                }

                // Set South wall


                if(ml.mazeCells[r,c].southWall != null)
                {
                    lm.SetLinePoints(2, ml.mazeCells[r, c].southWall.transform.position + offSet, r, c);
                    ml.mazeCells[r, c].southWall.transform.parent = piecesParent.transform;
                    Debug.Log("South wall " + r + ", " + c + ", shifted to: " + (ml.mazeCells[r, c].southWall.transform.position + offSet));
                }

                // One (row, column) pair per cell, so spot ends at pieceSize squared.
                shiftedSpots[spot, 0] = r;
                shiftedSpots[spot, 1] = c;
                spot++;

                Debug.Log("Done a column.");
            }
            Debug.Log("Done a row.");
        }

        if(piecesParent.transform.childCount == 0)
        {
            wallInPiece = false;
        }
        else
        {
            wallInPiece = true;
        }

        
        Debug.Log("Child count of mazepiece parent is: " + piecesParent.transform.childCount);

        // Only a piece holding walls is moved by offSet; an empty parent stays over the block's
        // original place.
        if(wallInPiece)
        {
            piecesParent.transform.position += offSet;
            Debug.Log("Piece size squared: " + (pieceSize * pieceSize) + "; Entries in shiftedSpots array: " + spot);
            Debug.Log("Shifted cells: " + shiftedSpots + " with Vector" + offSet + ".");
        }
        
    }

    /// <summary>
    /// Turns about z in the objects' own space. RandomFlipping adds the quarter turns to rot after
    /// calling this.
    /// </summary>
    public void RotatePiece(int degrees)
    {
        piecesParent.transform.Rotate(0.0f, 0.0f, degrees, Space.Self);
        pBGTransform.Rotate(0.0f, 0.0f, degrees, Space.Self);
        Debug.Log("Rotated piece " + degrees + " degrees.");

    }
    public void FlipPieceVertical(float scaleY)
    {
        // rot counts quarter turns, and an odd count means the local axes are swapped on screen.
        // After 90° local x points along screen y, so a vertical flip scales x instead. The
        // background takes the same scale as the parent.
        if (rot % 2 == 0)
        {
            piecesParent.transform.localScale = new Vector3(piecesParent.transform.localScale.x, scaleY, piecesParent.transform.localScale.z);
            pBGTransform.localScale = new Vector3(piecesParent.transform.localScale.x, scaleY, piecesParent.transform.localScale.z);
        }
        else
        {
            piecesParent.transform.localScale = new Vector3(scaleY, piecesParent.transform.localScale.y, piecesParent.transform.localScale.z);
            pBGTransform.localScale = new Vector3(scaleY, piecesParent.transform.localScale.y, piecesParent.transform.localScale.z);
        }
        Debug.Log("Flipped piece.");
    }
    public void FlipPieceHorizontal(float scaleX)
    {
        // Same axis swap as the vertical flip: an even rot scales local x, and an odd rot scales
        // local y.
        if (rot % 2 == 0)
        {
            piecesParent.transform.localScale = new Vector3(scaleX, piecesParent.transform.localScale.y, piecesParent.transform.localScale.z);
            pBGTransform.localScale = new Vector3(scaleX, piecesParent.transform.localScale.y, piecesParent.transform.localScale.z);
        }
        else
        {
            piecesParent.transform.localScale = new Vector3(piecesParent.transform.localScale.x, scaleX, piecesParent.transform.localScale.z);
            pBGTransform.localScale = new Vector3(piecesParent.transform.localScale.x, scaleX, piecesParent.transform.localScale.z);
        }
        Debug.Log("Flipped piece.");
    }
    /// <summary>
    /// Applies 0 to 3 random quarter turns, then a vertical flip (scaleY -1) half the time, then
    /// another 0 to 3 quarter turns. Each turn count is added to rot, and integer Random.Range
    /// excludes its upper bound.
    /// </summary>
    public void RandomFlipping()
    {
        int rt;


        rt = Random.Range(0, 4);
        
        RotatePiece(rt*90);
        if (Random.Range(0, 2) == 1)
        {
            FlipPieceVertical(-1);
        }


        rot += rt;

        // second rotation
        rt = Random.Range(0, 4);
        RotatePiece(rt * 90);
        rot += rt;
    }

}
