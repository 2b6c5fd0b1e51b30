/*
 * Builds the maze scene at startup and keeps it reachable through the static mazeLoader instance.
 * Awake fixes the grid and cell size. Start then creates parent objects, primes LineManager and
 * instantiates every cell's walls and markers. It goes on to run the hunt-and-kill generator,
 * place the finish and random path points, cut out the puzzle piece through MazePieces, and trace
 * the path on the path joker. The public methods afterwards toggle or reset path points and the
 * cast copy, while Update shrinks the finish marker.
 */
using UnityEngine;

public class MazeLoader : MonoBehaviour
{
    public static MazeLoader mazeLoader;
    public LineManager lm;
    public int mazeSize = 3;
    public Vector3 bottomLeftCorner = new Vector3(-7, -3, 0);

    LineRenderer pathRenderer;

    // Gameobjects
    public GameObject pathPoint, pieceBackground, pieceCutout, pathJoker;

    // Parents
    [HideInInspector] public GameObject piecesParent, mazeParent, pathPointParent, pieceCast;
    
    // Vars
    public int mazeRows, mazeColumns, r, c, numOfSpots;
    public int[] spots;
    public bool[] visitedSpots;
    public bool showingPathJoker, showingCastJoker;

    // Prefabs
    public GameObject wall, finish, distanceIndex;
    public Transform distanceIndexCanvas;

    // Local vars
    public float size; // Length and height for cells
    float finishSize;
    Vector3 wallPosition, distanceIndexOffset;

    // Script references
    MazePieces mp;
    HuntAndKillMazeAlgorithm hkma;

    public MazeCell[,] mazeCells;

    private void Awake()
    {
        r = 0;
        mazeLoader = this;
        lm = LineManager.lineManager;

        mp = new MazePieces();

        mazeColumns = mazeRows = mazeSize;
        // The grid always spans 6 units: mazeSize 3 gives cells of length 2, and mazeSize 12 gives
        // 0.5.
        size = 6f / mazeSize;
        finishSize = 3;
    }

    // Start is called before the first frame update
    public void Start()
    {
        // Create parent object
        mazeParent = new GameObject();
        mazeParent.name = "Maze";
        piecesParent = new GameObject();
        piecesParent.name = "Pieces";
        pathPointParent = new GameObject();
        pathPointParent.name = "Path Points";

        // Move pieceParent object offscreen to the left
        piecesParent.transform.position = new Vector3(-4, 0, 0);
        distanceIndexOffset = new Vector3(size / 2, size/2, 0);

        // Set activity
        wall.SetActive(true);
        Debug.Log("size: " + size);

        // SetVars must come before InitializeMaze, because SetLinePoints uses the vectors it
        // builds from size.
        lm.SetVars();
        InitializeMaze();
        wall.SetActive(false);

        HuntAndKillMazeAlgorithm hkma = new HuntAndKillMazeAlgorithm(mazeCells);
        hkma.CreateMaze();
        // Later methods read endPoint, path and maxDist from the static hKAlgo instance, not from
        // the local generator above.
        this.hkma = HuntAndKillMazeAlgorithm.hKAlgo;
        // The distance marker sits at the cell centre, so the finish lands in the middle of the
        // end cell.
        finish.transform.position = mazeCells[this.hkma.endPoint[0], this.hkma.endPoint[1]].distance.transform.position;


        PutPointsOnPath();

        mp.CreateMazePieces();
        mp.RandomFlipping();
        pathRenderer = pathJoker.GetComponent<LineRenderer>();
        DrawPath();
        pathJoker.SetActive(false);
        showingPathJoker = false;
        showingCastJoker = false;
    }
    private void Update()
    {
        // The finish starts at scale 3 and shrinks by 0.05 per frame until it is no larger than
        // 0.8 of a cell. With size 2 the limit is 1.6, reached after about 28 frames, with a last
        // applied scale of about 1.65.
        if (finishSize > size*0.8f)
        {
            finish.transform.localScale = new Vector3(finishSize, finishSize, 0);
            finishSize -= 0.05f;
        }
    }

    public MazePieces GetMazePiece()
    {

        return mp;
    }
    /// <summary>
    /// Cell (r, c) has its corner at bottomLeftCorner + (r*size, c*size), so r runs along x and c
    /// along y. Every cell makes its east wall one cell up and its south wall one cell right. West
    /// walls are made only for c 0 and north walls only for r 0, since otherwise a neighbour's east
    /// or south wall covers that side.
    /// </summary>
    void InitializeMaze()
    {
        // Assing mazeCells variable a new value
        mazeCells = new MazeCell[mazeRows, mazeColumns];

        // Iterate over each individual wall set, assigning them appropriate parents/position/correct size/rotation
        for (r = 0; r < mazeRows; r++)
        {
            for (c = 0; c < mazeColumns; c++)
            {
                mazeCells[r, c] = new MazeCell();

                // With size 2 and corner (-7, -3), cell (1, 0) has its corner at (-5, -3) and its
                // distance marker at (-4, -2).
                wallPosition = new Vector3(r * size, c * size, 0) + bottomLeftCorner;
                // Create distance index number over each MazeCell
                mazeCells[r, c].distance = Instantiate(distanceIndex, (wallPosition + distanceIndexOffset), Quaternion.identity, distanceIndexCanvas);
                mazeCells[r, c].distance.name = "Distance " + r + "," + c;

                // Create west wall on first pass
                if (c == 0)
                {
                    mazeCells[r, c].westWall = Instantiate(wall, wallPosition, Quaternion.identity, mazeParent.transform);
                    mazeCells[r, c].westWall.name = "West Wall " + r + "," + c;

                    lm.SetLinePoints(1, wallPosition, r, c);
                }

                
                wallPosition += new Vector3(0, 1 * size, 0);
                mazeCells[r, c].eastWall = Instantiate(wall, wallPosition, Quaternion.identity, mazeParent.transform);
                mazeCells[r, c].eastWall.name = "East Wall " + r + "," + c;
                lm.SetLinePoints(3, wallPosition, r, c);

                // Reset to the cell corner, since the east wall step moved wallPosition.
                wallPosition = new Vector3(r * size, c * size, 0) + bottomLeftCorner;
                // Create north wall on first pass
                if (r == 0)
                {
                    mazeCells[r, c].northWall = Instantiate(wall, wallPosition, Quaternion.identity, mazeParent.transform);
                    mazeCells[r, c].northWall.name = "North Wall " + r + "," + c;
                    mazeCells[r, c].northWall.transform.Rotate(Vector3.up * 90);

                    lm.SetLinePoints(0, wallPosition, r, c);
                }


                wallPosition += new Vector3(1 * size, 0, 0);
                mazeCells[r, c].southWall = Instantiate(wall, wallPosition, Quaternion.identity, mazeParent.transform);
                mazeCells[r, c].southWall.name = "South Wall " + r + "," + c;
                mazeCells[r, c].southWall.transform.Rotate(Vector3.up * 90);
                lm.SetLinePoints(2, wallPosition, r, c);
               
                
            }
        }
    }

    void PutPointsOnPath()
    {
        // One point per five steps of maxDist, plus one, so maxDist 12 gives 3 points. Integer
        // Random.Range excludes its upper bound, so indices run from 1 to maxDist - 1. A draw
        // already in spots is drawn again, and the unfilled zero entries never match because 0 is
        // never drawn.
        numOfSpots = hkma.maxDist / 5 + 1;
        spots = new int[numOfSpots];
        visitedSpots = new bool[numOfSpots];
        bool run;
        int spot, count = 0;
        while(count < numOfSpots)
        {
            run = false;
            spot = Random.Range(1, hkma.maxDist);
            for(int i = 0; i < numOfSpots; i++)
            {
                if(spot == spots[i])
                {
                    run = true;
                }
            }
            if(!run)
            {
                spots[count] = spot;
                visitedSpots[count] = false;
                mazeCells[hkma.path[spot, 0], hkma.path[spot, 1]].pathPoint = Instantiate(pathPoint, mazeCells[hkma.path[spot, 0], hkma.path[spot, 1]].distance.transform.position, Quaternion.identity, pathPointParent.transform);
                mazeCells[hkma.path[spot, 0], hkma.path[spot, 1]].pathPoint.name = "Path Point " + count;
                mazeCells[hkma.path[spot, 0], hkma.path[spot, 1]].pathPoint.transform.localScale = new Vector3(1.0f / mazeSize, 1.0f / mazeSize, 1);
                count++;
            }
        }
    }
    /// <summary>
    /// spots holds path indices, so each point is found through its cell in hkma.path.
    /// </summary>
    public void SetAllPathPointsActive()
    {
        for(int i = 0; i < numOfSpots; i++)
        {
            mazeCells[hkma.path[spots[i], 0], hkma.path[spots[i], 1]].pathPoint.SetActive(true);
        }
    }
    public void DestroyAllPathPoints()
    {
        for (int i = 0; i < numOfSpots; i++)
        {
            Destroy(mazeCells[hkma.path[spots[i], 0], hkma.path[spots[i], 1]].pathPoint);
        }
    }

    public void SetAllPathPointsUnvisited()
    {
        for (int i = 0; i < numOfSpots; i++)
        {
            // visitedSpots runs parallel to spots. Only the flags are reset, and the point objects
            // stay as they are.
            visitedSpots[i] = false;
        }
    }

    /// <summary>
    /// One line vertex per path row, each at the centre of that step's cell, in path order.
    /// </summary>
    void DrawPath()
    {
        pathRenderer.positionCount = hkma.path.GetLength(0);
        for (int j = 0; j < hkma.path.GetLength(0); j++)
        {
            pathRenderer.SetPosition(j, mazeCells[hkma.path[j, 0], hkma.path[j, 1]].distance.transform.position);
        }
    }

    /// <summary>
    /// Toggles a copy of the piece at its original place. The copy gets identity rotation and scale
    /// 1, so rotations and flips on mp.piecesParent do not carry over, while the walls keep their
    /// places inside it.
    /// </summary>
    public void CastPiece()
    {
        if (!showingCastJoker)
        {
            pieceCast = Instantiate(mp.piecesParent, mp.pieceOriginalPos, Quaternion.identity, mazeParent.transform);
            pieceCast.transform.localScale = new Vector3(1, 1, 1);
            showingCastJoker = true;
        }
        else
        {
            Destroy(pieceCast);
            showingCastJoker = false;
        }
    }
}
