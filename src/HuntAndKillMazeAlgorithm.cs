using UnityEngine;

/// <summary>
/// Carves a perfect maze by hunt-and-kill from cell (0,0), then measures each cell's distance from
/// it and keeps the path to the farthest cell, the end. Directions follow Character: 0 up (c+1),
/// 1 left (r-1), 2 down (c-1) and 3 right (r+1).
/// </summary>
public class HuntAndKillMazeAlgorithm : MazeAlgorithm
{
    public static HuntAndKillMazeAlgorithm hKAlgo;

    public int[] endPoint;
    public int maxDist;
    public int[,] path;

    private int currentRow, currentColumn;
    private static readonly int[] rowStep = { 0, -1, 0, 1 };
    private static readonly int[] columnStep = { 1, 0, -1, 0 };

    public HuntAndKillMazeAlgorithm(MazeCell[,] mazeCells) : base(mazeCells)
    {
        hKAlgo = this;
    }

    public override void CreateMaze()
    {
        mazeCells[0, 0].visited = true;
        do
        {
            Kill();
        } while (Hunt());

        SetDistances();
    }

    public override void CreateMazePieces()
    {
        MazeLoader.mazeLoader.GetMazePiece().CreateMazePieces();
    }

    /// <summary>
    /// Walks in random directions to unvisited neighbours until none is left.
    /// </summary>
    private void Kill()
    {
        while (HasNeighbour(currentRow, currentColumn, false))
        {
            int direction = ProceduralNumberGenerator.GetNextNumber();
            if (IsCell(currentRow + rowStep[direction], currentColumn + columnStep[direction], false))
            {
                DestroyWall(currentRow, currentColumn, direction);
                currentRow += rowStep[direction];
                currentColumn += columnStep[direction];
                mazeCells[currentRow, currentColumn].visited = true;
            }
        }
    }

    /// <summary>
    /// Joins the first unvisited cell beside a visited one to that neighbour and walks on from it.
    /// </summary>
    private bool Hunt()
    {
        for (int r = 0; r < mazeRows; r++)
        {
            for (int c = 0; c < mazeColumns; c++)
            {
                if (mazeCells[r, c].visited || !HasNeighbour(r, c, true))
                {
                    continue;
                }
                int direction = ProceduralNumberGenerator.GetNextNumber();
                while (!IsCell(r + rowStep[direction], c + columnStep[direction], true))
                {
                    direction = ProceduralNumberGenerator.GetNextNumber();
                }
                DestroyWall(r, c, direction);
                mazeCells[r, c].visited = true;
                currentRow = r;
                currentColumn = c;
                return true;
            }
        }
        return false;
    }

    private bool InMaze(int r, int c)
    {
        return r >= 0 && r < mazeRows && c >= 0 && c < mazeColumns;
    }

    private bool IsCell(int r, int c, bool visited)
    {
        return InMaze(r, c) && mazeCells[r, c].visited == visited;
    }

    private bool HasNeighbour(int r, int c, bool visited)
    {
        for (int direction = 0; direction < 4; direction++)
        {
            if (IsCell(r + rowStep[direction], c + columnStep[direction], visited))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The wall between (r,c) and its neighbour: the lower cell's eastWall along c, its southWall
    /// along r.
    /// </summary>
    private ref GameObject Wall(int r, int c, int direction)
    {
        MazeCell cell = mazeCells[r + System.Math.Min(rowStep[direction], 0), c + System.Math.Min(columnStep[direction], 0)];
        if (rowStep[direction] == 0)
        {
            return ref cell.eastWall;
        }
        return ref cell.southWall;
    }

    private void DestroyWall(int r, int c, int direction)
    {
        ref GameObject wall = ref Wall(r, c, direction);
        GameObject.Destroy(wall);
        wall = null;
    }

    /// <summary>
    /// Counts steps from (0,0) through the open sides; the farthest cell is the end, and the path
    /// is traced back from it one step nearer at a time.
    /// </summary>
    private void SetDistances()
    {
        foreach (MazeCell cell in mazeCells)
        {
            cell.distanceFromStart = -1;
        }
        mazeCells[0, 0].distanceFromStart = 0;
        endPoint = new int[] { 0, 0 };
        maxDist = 0;

        Queue<int[]> queue = new Queue<int[]>();
        queue.Enqueue(endPoint);
        while (queue.Count > 0)
        {
            int[] cell = queue.Dequeue();
            int distance = mazeCells[cell[0], cell[1]].distanceFromStart;
            if (distance > maxDist)
            {
                maxDist = distance;
                endPoint = cell;
            }
            for (int direction = 0; direction < 4; direction++)
            {
                int r = cell[0] + rowStep[direction], c = cell[1] + columnStep[direction];
                if (IsOpen(cell[0], cell[1], direction) && mazeCells[r, c].distanceFromStart < 0)
                {
                    mazeCells[r, c].distanceFromStart = distance + 1;
                    queue.Enqueue(new int[] { r, c });
                }
            }
        }
        mazeCells[endPoint[0], endPoint[1]].isEnd = true;

        path = new int[maxDist + 1, 2];
        int row = endPoint[0], column = endPoint[1];
        for (int i = maxDist; i >= 0; i--)
        {
            path[i, 0] = row;
            path[i, 1] = column;
            for (int direction = 0; direction < 4; direction++)
            {
                if (i > 0 && IsOpen(row, column, direction) && mazeCells[row + rowStep[direction], column + columnStep[direction]].distanceFromStart == i - 1)
                {
                    row += rowStep[direction];
                    column += columnStep[direction];
                    break;
                }
            }
        }
    }

    private bool IsOpen(int r, int c, int direction)
    {
        return InMaze(r + rowStep[direction], c + columnStep[direction]) && Wall(r, c, direction) == null;
    }
}
