/*
 * Base for maze generators, keeping the shared cell grid with its row count (dimension 0) and
 * column count (dimension 1).
 */
using UnityEngine;

public abstract class MazeAlgorithm
{
    protected MazeCell[,] mazeCells;
    protected int mazeRows;
    protected int mazeColumns;

    public abstract void CreateMaze();
    public abstract void CreateMazePieces();

    protected MazeAlgorithm(MazeCell[,] mazeCells)
    {
        this.mazeCells = mazeCells;
        mazeRows = mazeCells.GetLength(0);
        mazeColumns = mazeCells.GetLength(1);
    }
}
