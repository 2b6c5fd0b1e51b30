/*
 * Per-cell record of the wall objects, marker objects, visit and end flags, and distance from the
 * start.
 */
using UnityEngine;

public class MazeCell
{
    public bool visited;
    public GameObject northWall;
    public GameObject southWall;
    public GameObject eastWall;
    public GameObject westWall;
    public GameObject distance;
    public GameObject pathPoint;
    public int distanceFromStart;
    public bool isEnd;
}
