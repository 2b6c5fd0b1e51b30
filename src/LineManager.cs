/*
 * Shapes the line-drawn walls and probes for them with 2D raycasts, shared through the static
 * lineManager instance. SetVars copies the cell length from MazeLoader.mazeLoader and builds the
 * two wall vectors from it. It must therefore run after that loader is registered and before
 * SetLinePoints or isWall, or the vectors and size stay zero. SetLinePoints gives one wall its
 * line points, collider edge and width, and isWall later casts rays against those colliders.
 */
using UnityEngine;

public class LineManager
{
    public MazeLoader ml;
    LineRenderer wallRenderer;
    EdgeCollider2D lineCollider;
    /// <summary>
    /// Each vector is one cell long, along x or along y. They serve both as wall extents and as
    /// raycast directions.
    /// </summary>
    Vector3 horizontalWall, verticalWall;
    float size;
    MazeCell mCell;
    public static LineManager lineManager = new LineManager();

    public void SetVars()
    {
        ml = MazeLoader.mazeLoader;
        size = ml.size;
        Debug.Log("ml.size: " + ml.size);
        Debug.Log("size: " + size);
        horizontalWall = new Vector3(size, 0, 0);
        verticalWall = new Vector3(0, size, 0);
    }

    /// <summary>
    /// Orientation picks the cell's wall: 0 north, 1 west, 2 south, 3 east, the same codes
    /// MazeLoader passes. West and east walls span along x, north and south along y. Any other
    /// value logs a message and sets no points.
    /// </summary>
    public void SetLinePoints(int orientation, Vector3 wallPosition, int r, int c)
    {
        mCell = ml.mazeCells[r, c];
        if (orientation == 1 || orientation == 3)
        {
            if(orientation == 1)
            {
                wallRenderer = mCell.westWall.GetComponent<LineRenderer>();
                lineCollider = mCell.westWall.GetComponent<EdgeCollider2D>();
            }
            if (orientation == 3)
            {
                wallRenderer = mCell.eastWall.GetComponent<LineRenderer>();
                lineCollider = mCell.eastWall.GetComponent<EdgeCollider2D>();
            }
            wallRenderer.SetPosition(0, Vector3.zero);
            wallRenderer.SetPosition(1, horizontalWall);
            // EdgeCollider2D points are in local space, so the edge starts at the wall object's
            // own position.
            lineCollider.points = new Vector2[2] { Vector3.zero, Vector3.zero + horizontalWall };
        }
        else if(orientation == 0 || orientation == 2)
        {
            if (orientation == 0)
            {
                wallRenderer = mCell.northWall.GetComponent<LineRenderer>();
                lineCollider = mCell.northWall.GetComponent<EdgeCollider2D>();
            }
            if (orientation == 2)
            {
                wallRenderer = mCell.southWall.GetComponent<LineRenderer>();
                lineCollider = mCell.southWall.GetComponent<EdgeCollider2D>();
            }
            wallRenderer.SetPosition(0, Vector3.zero);
            wallRenderer.SetPosition(1, verticalWall);
            lineCollider.points = new Vector2[2] { Vector3.zero, Vector3.zero + verticalWall };
        }
        else
        {
            Debug.Log("Could not set edge points.");
        }
        
        // Width is a quarter of a cell, floored at 0.05. A 3-cell maze (size 2) gives 0.5, while a
        // 40-cell maze (size 0.15) gives 0.05 instead of 0.0375.
        float width = size/4;
        if (width < 0.05f)
            width = 0.05f;
        
        wallRenderer.startWidth = wallRenderer.endWidth = width;
    }

    /// <summary>
    /// Returns true when a ray one cell long from position hits any collider: 0 up, 1 left, 2 down,
    /// 3 right.
    /// </summary>
    public bool isWall(int dir, Vector3 position)
    {
        bool wall = false;
        RaycastHit2D hit;
        
        // A single wrap by 4 lets callers pass a turned direction, so -1 becomes 3 and 4 becomes
        // 0. Values outside -4 to 7 stay out of range and return false.
        if(dir < 0)
        {
            dir += 4;
        }
        
        if(dir > 3)
        {
            dir -= 4;
        }

        if (dir == 0)
        {
            hit = Physics2D.Raycast(position, verticalWall, size);
            if (hit.collider != null)
            {
                wall = true;
                Debug.DrawRay(position, verticalWall, Color.red);
                Debug.Log("Wall up.");
            }
        }
        if (dir == 1)
        {
            hit = Physics2D.Raycast(position, -horizontalWall, size);
            if (hit.collider != null)
            {
                wall = true;
                Debug.DrawRay(position, horizontalWall * -1, Color.red);
                Debug.Log("Wall on the left.");
            }
        }
        if (dir == 2)
        {
            hit = Physics2D.Raycast(position, -verticalWall, size);
            if (hit.collider != null)
            {
                wall = true;
                Debug.DrawRay(position, verticalWall * -1, Color.red);
                Debug.Log("Wall down");
            }
        }
        if (dir == 3)
        {
            hit = Physics2D.Raycast(position, horizontalWall, size);
            if (hit.collider != null)
            {
                wall = true;
                Debug.DrawRay(position, horizontalWall, Color.red);
                Debug.Log("Wall on the right");
            }
        }
        return wall;
    }
}
