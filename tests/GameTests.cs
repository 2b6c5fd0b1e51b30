/*
 * Exercises the maze game scene through Play's scene loading and input steps. Each test loads the
 * game scene and reads the generated maze from the shared hunt-and-kill algorithm object and the
 * maze loader. It then sends keys, button names or waits and checks positions, visibility, texts
 * and saved preferences. Pieces holding walls are aligned and placed with FixPiece, and walking
 * routes are traced back from the cells' start distances.
 */
using UnityEngine;
using Xunit;
using static Play;

public class GameTests
{
    /// <summary>
    /// Read through the property on each use, so after every Load it gives whatever hKAlgo holds at
    /// that moment.
    /// </summary>
    static HuntAndKillMazeAlgorithm maze => HuntAndKillMazeAlgorithm.hKAlgo;

    /// <summary>
    /// Compares only x and y, each to three decimal places; z is ignored, so objects at different
    /// depths still count as the same spot.
    /// </summary>
    static void AssertAt(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 3);
        Assert.Equal(expected.y, actual.y, 3);
    }

    /// <summary>
    /// Row and column of the i-th path step, as the first and second index into mazeCells.
    /// </summary>
    static int[] PathCell(int i) => new[] { maze.path[i, 0], maze.path[i, 1] };

    [Fact]
    public void NewMazeIsPerfectWithTheFinishFarthestAndPointsOnThePath()
    {
        Load(1);
        MazeCell[,] cells = ml.mazeCells;
        // A perfect maze is connected with no loops. Every cell must have a start distance of zero
        // or more, and a tree over n*n cells has exactly n*n-1 open passages, e.g. 8 for a 3 by 3
        // maze.
        int n = cells.GetLength(0), open = 0;
        foreach (MazeCell cell in cells) Assert.True(cell.distanceFromStart >= 0);
        // Counts each passage once, from its lower-index side: east openings outside the last
        // column and south openings outside the last row, since the outer edge joins no second
        // cell.
        for (int r = 0; r < n; r++)
            for (int c = 0; c < n; c++)
                open += (c < n - 1 && cells[r, c].eastWall == null ? 1 : 0) + (r < n - 1 && cells[r, c].southWall == null ? 1 : 0);
        Assert.Equal(n * n - 1, open);

        // The end cell must carry the largest start distance, and the finish marker sits where
        // that cell's distance object does.
        MazeCell end = cells[maze.endPoint[0], maze.endPoint[1]];
        Assert.True(end.isEnd);
        Assert.Equal(maze.maxDist, end.distanceFromStart);
        Assert.All(cells.Cast<MazeCell>(), cell => Assert.True(cell.distanceFromStart <= maze.maxDist));
        AssertAt(end.distance.transform.position, ml.finish.transform.position);

        // The path joker's line has one vertex per path cell, from the start at index 0 to the end
        // at maxDist, each at that cell's distance object.
        LineRenderer line = ml.pathJoker.GetComponent<LineRenderer>();
        Assert.Equal(maze.maxDist + 1, line.positionCount);
        for (int i = 0; i <= maze.maxDist; i++)
        {
            MazeCell cell = cells[maze.path[i, 0], maze.path[i, 1]];
            Assert.Equal(i, cell.distanceFromStart);
            AssertAt(cell.distance.transform.position, line.GetPosition(i));
            // Neighbouring path steps differ by one in exactly one index. The wall between them is
            // checked on the cell with the smaller indices: a shared row means a column change and
            // so its eastWall, otherwise its southWall. For (0,1) to (0,2) this is the eastWall of
            // (0,1).
            if (i > 0)
            {
                int[] from = PathCell(i - 1), to = PathCell(i);
                Assert.Equal(1, System.Math.Abs(from[0] - to[0]) + System.Math.Abs(from[1] - to[1]));
                MazeCell lower = cells[System.Math.Min(from[0], to[0]), System.Math.Min(from[1], to[1])];
                Assert.Null(from[0] == to[0] ? lower.eastWall : lower.southWall);
            }
        }
        // One point spot for every five path steps plus one, by integer division: maxDist 7 gives
        // 2 spots, each a path index whose cell holds a pathPoint.
        Assert.Equal(maze.maxDist / 5 + 1, ml.numOfSpots);
        Assert.All(ml.spots, spot => Assert.NotNull(cells[maze.path[spot, 0], maze.path[spot, 1]].pathPoint));

        // A piece holding walls waits off the maze at (4,0), and until it is placed the maze's
        // walls do not match the cells' wall fields.
        if (mp.wallInPiece)
        {
            AssertAt(new Vector3(4, 0, 0), mp.piecesParent.transform.position);
            Assert.False(WallsMatchCells());
        }
    }

    [Fact]
    public void ThePieceTurnsAndMirrorsThenFitsBackIntoTheHole()
    {
        // Records rot and the z angle before any input, so each turn and mirror can be checked
        // against them.
        LoadGameWithPiece();
        Transform piece = mp.piecesParent.transform;
        int rot = mp.rot;
        float angle = piece.rotation.eulerAngles.z;
        Step("Left");
        Assert.True(gm.cClockwiseArrow.activeSelf);
        // PlacePiece pressed while the turn is running still leaves the cutout shown.
        Step("PlacePiece");
        Assert.True(ml.pieceCutout.activeSelf);
        // Ten waits finish one quarter turn: rot rises by one and the z angle by 90 degrees,
        // measured with Turn so a wrap from 270 to 0 still reads +90. Five more waits hide the
        // arrow.
        Step("wait 10");
        Assert.Equal(rot + 1, mp.rot);
        Assert.Equal(90, Turn(angle, piece.rotation.eulerAngles.z), 2);
        Step("wait 5");
        Assert.False(gm.cClockwiseArrow.activeSelf);
        // The clockwise button undoes the turn, bringing rot and the angle back to their start
        // values.
        Step("GameManager.clockwiseRotationButton");
        Step("wait 10");
        Assert.Equal(rot, mp.rot);
        Assert.Equal(0, Turn(angle, piece.rotation.eulerAngles.z), 2);

        // The product of the x and y scales flips sign with each mirror. One flip negates it and
        // flipping the other axis restores it, whichever axis was mirrored at load.
        float mirror = piece.localScale.x * piece.localScale.y;
        Step("Down");
        Assert.True(gm.vertFlipArrow.activeSelf);
        Step("wait 10");
        Assert.Equal(-mirror, piece.localScale.x * piece.localScale.y);
        Step("Shift Right");
        Assert.True(gm.horFlipArrow.activeSelf);
        Step("wait 10");
        Assert.Equal(mirror, piece.localScale.x * piece.localScale.y);

        // Once placed, the piece is back at its original position, the walls match the cells, the
        // cutout is hidden and the figure can take the first path step.
        FixPiece();
        AssertAt(mp.pieceOriginalPos, piece.position);
        Assert.True(WallsMatchCells());
        Assert.False(ml.pieceCutout.activeSelf);
        int first = Route(maze.path[1, 0], maze.path[1, 1])[0];
        Step(keys[first]);
        AssertAt(Center(maze.path[1, 0], maze.path[1, 1]), Figure);
    }

    [Fact]
    public void TheFigureWalksByKeysAndClicks()
    {
        // Goes two steps along the path. The first is by arrow key, which also turns the figure to
        // route[0] times 90 degrees about z (Up 0, Left 90, Down 180, Right 270). The second is by
        // the MoveChar button with the direction index.
        Load(1);
        FixPiece();
        List<int> route = Route(maze.path[2, 0], maze.path[2, 1]);
        Step(keys[route[0]]);
        AssertAt(Center(maze.path[1, 0], maze.path[1, 1]), Figure);
        Assert.Equal(Quaternion.Euler(0, 0, route[0] * 90), gm.character.transform.rotation);
        Step("GameManager.MoveChar " + route[1]);
        AssertAt(Center(maze.path[2, 0], maze.path[2, 1]), Figure);
    }

    [Fact]
    public void MovesIntoAWallOrStraightBackAreRefused()
    {
        Load(1);
        FixPiece();
        // Left from (0,0) would step to row -1, outside the maze, so the figure stays at the start
        // cell's center.
        Step("Left");
        AssertAt(Center(0, 0), Figure);
        int first = Route(maze.path[1, 0], maze.path[1, 1])[0];
        // After one step into path cell 1, the key for the opposite direction, (first + 2) % 4, is
        // refused even though that passage is open.
        Step(keys[first]);
        Step("");
        Step(keys[(first + 2) % 4]);
        AssertAt(Center(maze.path[1, 0], maze.path[1, 1]), Figure);
    }

    [Fact]
    public void IsWallWrapsDirectionsOneStep()
    {
        Load(1);
        // Expecting -1 to act as 3 and 4 as 0, the probes start at the last row and the last
        // column, where those directions lead out of the maze and so must report a wall.
        int last = ml.mazeSize - 1;
        Assert.True(LineManager.lineManager.isWall(-1, Center(last, 0)));
        Assert.True(LineManager.lineManager.isWall(4, Center(0, last)));
    }

    [Fact]
    public void PathPointsScoreOnceAndHide()
    {
        Load(1);
        FixPiece();
        // The smallest spot index is the first point along the path, so walking the route to it
        // collects exactly one point.
        int spot = ml.spots.Min();
        MazeCell cell = ml.mazeCells[maze.path[spot, 0], maze.path[spot, 1]];
        Walk(Route(maze.path[spot, 0], maze.path[spot, 1]));
        Assert.Equal("Score: 1", gm.scoreText.text);
        Assert.False(cell.pathPoint.activeSelf);
    }

    [Fact]
    public void FinishBuildsTheNextLevelAndTheMazeGrowsOnLevelThree()
    {
        // A first piece without walls is skipped; the next levels' pieces must be placed again.
        do
        {
            Load(1);
        } while (mp.wallInPiece);
        // Each pass places the level's piece and walks the path to the end, which collects every
        // spot, so the score grows by that level's spot count.
        for (int level = 2; level <= 3; level++)
        {
            int points = ml.numOfSpots + gm.score;
            FixPiece();
            Assert.True(WallsMatchCells());
            Walk(Route(maze.endPoint[0], maze.endPoint[1]));
            Assert.True(gm.nextLevelCanvas.activeSelf);
            // PlacePiece also moves past the next level canvas. After 50 waits the new level
            // shows, the maze is 3 by 3 for level 2 and 4 by 4 for level 3, and the figure is back
            // at the start.
            Step("PlacePiece");
            Step("wait 50");
            Assert.False(gm.nextLevelCanvas.activeSelf);
            Assert.Equal("Level " + level, gm.levelText.text);
            Assert.Equal("Score: " + points, gm.scoreText.text);
            Assert.Equal(level == 3 ? 4 : 3, ml.mazeCells.GetLength(0));
            AssertAt(Center(0, 0), Figure);
        }
    }

    [Fact]
    public void DeadEndsCostLivesUntilTheMenu()
    {
        // Clearing the saved preferences means the saved high level of 1 can only come from this
        // run.
        PlayerPrefs.DeleteAll();
        int[] deadEnd;
        // Reloads until a placed maze has a dead end, a cell besides the start and the end with
        // only one open side.
        do
        {
            LoadGameWithPiece();
            FixPiece();
        } while ((deadEnd = DeadEnd()) == null);
        List<int> route = Route(deadEnd[0], deadEnd[1]);

        // Index 0 stays null because the third loss ends the game before any life icon is checked:
        // loss 1 hides live3 and loss 2 hides live2.
        GameObject[] lives = { null, gm.live2, gm.live3 };
        for (int lost = 1; lost <= 3; lost++)
        {
            // Each dead-end loss resets the level: the score goes back to 0, every point spot is
            // shown again and the piece returns to (4,0) to be placed. After 25 waits the figure
            // is at the start.
            Walk(route);
            if (lost == 3) break;
            Assert.False(lives[3 - lost].activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("highLevel"));
            Assert.Equal("Score: 0", gm.scoreText.text);
            Assert.All(ml.spots, s => Assert.True(ml.mazeCells[maze.path[s, 0], maze.path[s, 1]].pathPoint.activeSelf));
            AssertAt(new Vector3(4, 0, 0), mp.piecesParent.transform.position);
            Step("wait 25");
            AssertAt(Center(0, 0), Figure);
            FixPiece();
        }
        // After the third loss, one more step loads the menu, where no GameManager exists and the
        // reached level is shown.
        Step("");
        Assert.Null(gm);
        Assert.Equal("Level reached: 1", Find<Menu>().highLevelObject.GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void JokersShowPathAndCastUntilNoneAreLeft()
    {
        LoadGameWithPiece();
        // The path joker toggles. The first use shows the line, closes the selection canvas and
        // spends joker3; the second hides the line without spending joker2.
        Step("GameManager.SelectJoker");
        Assert.True(gm.JokerSelectionCanvas.activeSelf);
        Step("GameManager.PathJoker");
        Assert.True(ml.pathJoker.activeSelf);
        Assert.False(gm.JokerSelectionCanvas.activeSelf);
        Assert.False(gm.joker3.activeSelf);
        Step("GameManager.PathJoker");
        Assert.False(ml.pathJoker.activeSelf);
        Assert.True(gm.joker2.activeSelf);

        // The cast copies the piece at its original position with the same number of children and
        // spends joker2, leaving joker1 and the path joker button.
        Step("GameManager.CastJoker");
        Assert.NotNull(ml.pieceCast);
        AssertAt(mp.pieceOriginalPos, ml.pieceCast.transform.position);
        Assert.Equal(mp.piecesParent.transform.childCount, ml.pieceCast.transform.childCount);
        Assert.False(gm.joker2.activeSelf);
        Assert.True(gm.joker1.activeSelf && gm.pathJokerButton.activeSelf);
        // After the cast, Left and ten waits leave the cast unturned and the walls matching the
        // cells.
        Step("Left");
        Step("wait 10");
        Assert.Equal(0, Turn(0, ml.pieceCast.transform.rotation.eulerAngles.z), 2);
        Assert.True(WallsMatchCells());

        // Using the last joker hides joker1 and both joker buttons.
        Step("GameManager.PathJoker");
        Assert.False(gm.joker1.activeSelf || gm.pathJokerButton.activeSelf || gm.shiftJokerButton.activeSelf);
    }

    [Fact]
    public void HelpStopsPlacingAndPlayUntilClickedAgain()
    {
        LoadGameWithPiece();
        int rot = mp.rot;
        Step("GameManager.Help");
        Assert.True(gm.helpCanvas.activeSelf);
        // While help is shown, Left does not turn the piece; the second Help click hides the
        // panel.
        Step("Left");
        Assert.Equal(rot, mp.rot);
        Step("GameManager.Help");
        Assert.False(gm.helpCanvas.activeSelf);

        FixPiece();
        int first = Route(maze.path[1, 0], maze.path[1, 1])[0];
        // With help open the figure ignores the first path key, and after help is closed the same
        // key moves it.
        Step("GameManager.Help");
        Step(keys[first]);
        AssertAt(Center(0, 0), Figure);
        Step("GameManager.Help");
        Step(keys[first]);
        AssertAt(Center(maze.path[1, 0], maze.path[1, 1]), Figure);
    }

    [Fact]
    public void ResetControlsSwitchesBetweenMouseAndControlPanels()
    {
        Load(1);
        // The flag picks the panel: false shows the mouse controls and true shows the control
        // canvas, each time hiding the other.
        Step("GameManager.ResetControls false");
        Assert.True(gm.mouseControls.activeSelf);
        Assert.False(gm.controlCanvas.activeSelf);
        Step("GameManager.ResetControls true");
        Assert.False(gm.mouseControls.activeSelf);
        Assert.True(gm.controlCanvas.activeSelf);
    }

    [Fact]
    public void HoldingFire1DrawsANewLineAlongThePointer()
    {
        Load(1);
        Draw draw = Find<Draw>();
        // Each Fire1 step carries a screen position, and the first press at 640,360 gives a vertex
        // at the origin. Three held steps give four vertices, so the first press lays two.
        Step("Fire1 mouse 640 360");
        Step("Fire1 mouse 740 360");
        Step("Fire1 mouse 840 460");
        GameObject first = draw.currentLine;
        Assert.Equal(4, draw.lineRenderer.positionCount);
        // The edge collider's points follow linePos. The last move went right and up, so the last
        // vertex lies right of the one before it and above zero.
        Assert.Equal(draw.linePos, draw.lineCollider.points);
        AssertAt(new Vector3(0, 0, 0), draw.lineRenderer.GetPosition(0));
        AssertAt(draw.linePos[3], draw.lineRenderer.GetPosition(3));
        Assert.True(draw.linePos[3].x > draw.linePos[2].x && draw.linePos[3].y > 0);

        // Releasing Fire1 ends the line. The next press starts a new line object with two
        // vertices, while the first line keeps its four.
        Step("");
        Step("Fire1 mouse 100 100");
        Assert.NotSame(first, draw.currentLine);
        Assert.Equal(2, draw.lineRenderer.positionCount);
        Assert.Equal(4, first.GetComponent<LineRenderer>().positionCount);
    }
}
