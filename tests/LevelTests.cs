/*
 * Drives the game through a text command Session (tap, hold, click, key, wait, show) to check
 * generated levels, special tiles, deaths, winning, flags and the pause menu, then builds small
 * fixed boards to check Grid's counting and shifting commands and GameManager's tutorial and
 * navigation rules. Play reaches a level through MapTests.OpenLevel and seeds Unity's Random
 * before the host runs on. Route asks GridGenerationTests.Walk for a path over the current board,
 * and Tap and DieOnce replay it. After each command the tests read the shared singletons
 * Grid.instance and GameManager.instance, so they see the state the last command left.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Cell = GridGeneration.Cell;
using T = Sweeper.Types;

public class LevelTests
{
    /// <summary>
    /// Step offsets indexed by a direction's integer value: index 0 moves +1 in y, 1 moves -1 in y,
    /// 2 moves -1 in x and 3 moves +1 in x. The throw step below indexes them with the throw tile's
    /// MoveDirection cast to int.
    /// </summary>
    static readonly int[] Dx = { 0, 0, -1, 1 }, Dy = { 1, -1, 0, 0 };

    /// <summary>Starts the host on saved progress and plays a generated level from the map.</summary>
    static Session Play(string island, int level, int swipes, int seed, params string[] prefs)
    {
        // The fixed progress lines come first and the caller's lines are appended, so a test only
        // lists the extra unlocks it needs.
        Session s = MapTests.OpenLevel(island, level, swipes, new[] { "isl1\t1", "1:1\t1", "1:1S\t3", "1:2\t1", "1:2S\t1" }.Concat(prefs).ToArray());
        // Seeding before the wait keeps the board that appears during the wait repeatable for a
        // given seed.
        Random.InitState(seed);
        s.Execute("wait 12");
        // If the level scene has not loaded by the end of the wait, show does not start with this
        // prefix and the run stops here.
        Assert.StartsWith("scene: level", s.Execute("show"));
        return s;
    }

    /// <summary>
    /// Walks up from the player object to the GridCell it is parented under, so the result follows
    /// the hero as it is moved between cells.
    /// </summary>
    static GridCell Hero() { return Grid.PlayerObject.GetComponentInParent<GridCell>(); }

    static void Tap(Session s, int[] cell, float wait = 1f)
    {
        // An empty reply means the host accepted the tap. The wait is formatted with the invariant
        // culture so a value like 1.5 is never written as "1,5" under another locale.
        Assert.Equal("", s.Execute("tap " + cell[0] + " " + cell[1]));
        s.Execute("wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The taps that walk the generated board from Start over every route tile to End in the
    /// level's moves, playing each special's effect on a copy as the game should.
    /// </summary>
    static List<int[]> Route(Cell[,] board)
    {
        // Walk is given the board and the level's move count. When it finds no path, Route returns
        // null.
        var walk = new GridGenerationTests.Walk(board, GameManager.instance.GetCurrentLevel().Moves);
        return walk.Found() ? walk.Route : null;
    }

    /// <summary>Walks the route until a hazard is next to the hero, and steps on it.</summary>
    static void DieOnce(Session s, List<int[]> route, float wait = 5f)
    {
        // The loop has no end condition and leaves only through the return, so the route must
        // bring the hero beside a hazard before k runs past its end; otherwise route[k] throws.
        for (int k = 0; ; k++)
        {
            // The hero's neighbours are checked before every step, so the first hazard that comes
            // beside the hero is stepped on instead of the next route tile.
            GridCell red = Grid.instance.GetAdjacentCubes().FirstOrDefault(c => c.Type == T.Red);
            if (red != null)
            {
                // The longer default wait lets the death and restart play out before the caller
                // inspects the board.
                Tap(s, new[] { red.GridIndex.X, red.GridIndex.Y }, wait);
                return;
            }
            Tap(s, route[k]);
        }
    }

    [Fact]
    public void GeneratedLevelShowsItsCountsAndIsWalkedFromStartToEnd()
    {
        Session s = Play("3", 2, 2, 5, "isl3\t1", "3:2\t1");
        Grid g = Grid.instance;
        Level level = GameManager.instance.GetCurrentLevel();
        // The grid takes its size from the current level; the pairs are compared as tuples.
        Assert.Equal((level.Width, level.Height), (g.Width, g.Height));
        // Each column label must show the number of Red cells in its column, and each row label
        // below the number in its row.
        for (int x = 0; x < g.Width; x++)
            Assert.Equal(Enumerable.Range(0, g.Height).Count(y => g.Board[x, y].Type == T.Red).ToString(), g.ColumnNumbers[x].Txt.text);
        for (int y = 0; y < g.Height; y++)
            Assert.Equal(Enumerable.Range(0, g.Width).Count(x => g.Board[x, y].Type == T.Red).ToString(), g.RowNumbers[y].Txt.text);
        // At least one Count tile is required, and each one must show the Red count among its
        // surrounding cells.
        GridCell[] counts = g.GetAllCellsOfType(T.Count);
        Assert.NotEmpty(counts);
        foreach (GridCell c in counts)
            Assert.Equal(g.GetSurroundingCells(c.GridIndex.X, c.GridIndex.Y).Count(n => n.Type == T.Red).ToString(), c.GetComponentInChildren<BlockCount>().Txt.text);

        // The claw has released the hero on Start; its neighbours pulse and show as steps.
        Assert.Equal(T.Start, Hero().Type);
        Assert.NotEmpty(g.GetAdjacentCubes());
        Assert.All(g.GetAdjacentCubes(), c => Assert.True(c.GetComponentInChildren<SelectableBlockAnimation>().GetComponent<SpriteRenderer>().color.a > 0));
        Assert.Contains("*", s.Execute("show"));

        List<int[]> route = Route(g.Board);
        // The route holds exactly one tap per move the level allows.
        Assert.Equal(level.Moves, route.Count);
        // Every step but the last: after the tap the hero stands on the target, or the target was
        // a portal entrance that moved the hero away, and the hero's tile is never left covered.
        foreach (int[] step in route.Take(route.Count - 1))
        {
            GridCell target = g.GetCell(step[0], step[1]);
            Tap(s, step);
            Assert.True(target == Hero() || target.IsEntry);
            Assert.False(Hero().IsCovered);
        }
        // The last step reaches End; the six-second wait leaves time for the result to show.
        Tap(s, route.Last(), 6f);
        Assert.Contains("Result: CLEARED!", s.Execute("show"));
    }

    [Fact]
    public void SpecialTilesActAndTheWalkGoesOnToEnd()
    {
        string[] stars = { "1:3\t1", "1:3S\t3", "1:4\t1", "1:4S\t3", "1:5\t1", "1:5S\t3", "isl4\t1", "4:1\t1" };
        // Island 4 level 1, reached with three swipes and seed 2, on progress that also unlocks
        // island 1's levels 3 to 5.
        Session s = Play("4", 1, 3, 2, stars);
        Grid g = Grid.instance;
        List<int[]> route = Route(g.Board);
        var kinds = new HashSet<T>();
        foreach (int[] step in route.Take(route.Count - 1))
        {
            GridCell target = g.GetCell(step[0], step[1]);
            // With flags enabled, a hold flags the cell two steps from the throw along its
            // MoveDirection, the cell the hero lands on. For a throw at (2,1) with direction 3 the
            // hold is at (4,1). The checks after the tap then show that the landing tile ends up
            // unflagged.
            if (target.Type == T.Throw)
            {
                GameManager.instance.CurrentProgression.EnableFlag = true;
                int d = (int)target.GetComponentInChildren<BlockThrow>().MoveDirection;
                s.Execute("hold " + (step[0] + 2 * Dx[d]) + " " + (step[1] + 2 * Dy[d]));
            }
            Tap(s, step, 2f);
            // A portal counts when its entrance took the hero to the exit.
            if (target.IsEntry) Assert.Equal((T.Portal, false), (Hero().Type, Hero().IsEntry));
            // Plain Blue tiles and portal exits are not recorded, so kinds only gathers the
            // special effects the walk actually triggered.
            if (target.Type != T.Blue && target.Type != T.Portal || target.IsEntry) kinds.Add(target.Type);
            // The hero stands on a passed tile next to the route's next step (a throw lands two on).
            Assert.True(Hero().PlayerPassed && !Hero().IsCovered && !Hero().IsFlagged);
            // Looking the hero's cell up by its own GridIndex must return the same object, so
            // moves that shuffle tiles keep the board array and each cell's index in step.
            Assert.Same(Hero(), g.GetCell(Hero().GridIndex.X, Hero().GridIndex.Y));
            // Labels and Count texts are checked again after every tap because the specials move
            // hazards around.
            for (int x = 0; x < g.Width; x++)
                Assert.Equal(Enumerable.Range(0, g.Height).Count(y => g.GetCell(x, y).Type == T.Red).ToString(), g.ColumnNumbers[x].Txt.text);
            foreach (GridCell c in g.GetAllCellsOfType(T.Count))
                Assert.Equal(g.CountAround(T.Red, c).ToString(), c.GetComponentInChildren<BlockCount>().Txt.text);
        }
        // kinds is sorted before comparing, so the expected array lists the five kinds in their
        // ascending enum order.
        Assert.Equal(new[] { T.Throw, T.MoveBoard, T.MoveLine, T.Swap, T.Portal }, kinds.OrderBy(k => k));
        Tap(s, route.Last(), 6f);
        Assert.Contains("Result: CLEARED!", s.Execute("show"));
    }

    [Fact]
    public void DeathsRestartWithTheTileOpenShowTheHintThenFail()
    {
        Session s = Play("1", 2, 0, 3);
        Grid g = Grid.instance;
        List<int[]> route = Route(g.Board);
        DieOnce(s, route);
        // Exactly one Red tile is marked passed: the one the hero died on.
        GridCell dead = g.GetAllCellsOfType(T.Red).Single(c => c.PlayerPassed);
        // One death takes the lives from three, the count a retried level starts with, down to
        // two.
        Assert.Equal(2, g.GetLives());
        Assert.False(dead.IsCovered);
        Assert.Equal(T.Start, Hero().Type);
        // The restart covers every Blue tile again and clears their passed marks, while the fatal
        // tile stays open.
        Assert.All(g.GetAllCellsOfType(T.Blue), c => Assert.True(c.IsCovered && !c.PlayerPassed));
        // After one death the third star's image is fully transparent.
        Assert.Equal(0f, LevelStars.Instance.Stars[2].GetComponent<Image>().color.a);
        Assert.Contains("X", s.Execute("show"));
        Assert.NotEmpty(g.GetAdjacentCubes());

        // The second death brings up the hint panel; OK dismisses it and the hero is back on Start
        // with one life left.
        DieOnce(s, route);
        Assert.Contains("Hint: ", s.Execute("show"));
        Assert.Equal("", s.Execute("click OK"));
        s.Execute("wait 3");
        Assert.DoesNotContain("Hint: ", s.Execute("show"));
        Assert.Equal(1, g.GetLives());
        Assert.Equal(T.Start, Hero().Type);

        // The third death ends the level; Retry Level builds a new Grid object with three lives.
        DieOnce(s, route);
        s.Execute("wait 2");
        Assert.Contains("Result: FAILED!", s.Execute("show"));
        Assert.Equal("", s.Execute("click Retry Level"));
        s.Execute("wait 12");
        Assert.NotSame(g, Grid.instance);
        Assert.Equal(3, Grid.instance.GetLives());
        Assert.Equal(T.Start, Hero().Type);
    }

    [Fact]
    public void WinningKeepsTheStarsAndUnlocksTheNextLevelAcrossARestart()
    {
        Session s = Play("1", 2, 0, 4);
        // The whole route is tapped, the last step included, before waiting for the result.
        foreach (int[] step in Route(Grid.instance.Board)) Tap(s, step);
        s.Execute("wait 5");
        Assert.Contains("Result: CLEARED!", s.Execute("show"));
        Island island = GameManager.instance.CurrentProgression.Islands[0];
        // Levels are zero-based here: index 1 is level 2, which keeps its three stars, and index
        // 2, level 3, becomes unlocked.
        Assert.Equal(3, island.Levels[1].Score);
        Assert.True(island.Levels[2].Unlocked);
        Assert.Equal("", s.Execute("click Exit"));
        s.Execute("wait 6");
        Assert.Contains("[2 unlocked 3*] [3 selected 0*]", s.Execute("show"));
        // The saved file holds level 2's star line and level 3's unlock line.
        string[] saved = File.ReadAllLines(PlayerPrefs.FilePath);
        Assert.Contains("1:2S\t3", saved);
        Assert.Contains("1:3\t1", saved);

        // The progress is still there when the host starts again.
        s = new Session(PlayerPrefs.FilePath);
        s.Execute("wait 4");
        Assert.Contains("[2 unlocked 3*] [3 unlocked 0*]", s.Execute("show"));
    }

    [Fact]
    public void HoldFlagsAndUnflagsOnlyWhenFlagsAreEnabled()
    {
        Session s = Play("1", 2, 0, 6);
        Grid g = Grid.instance;
        // Without EnableFlag a hold changes nothing; once it is set each hold toggles the flag.
        GridCell cell = g.GetAllCellsOfType(T.Red).First();
        string at = cell.GridIndex.X + " " + cell.GridIndex.Y;
        s.Execute("hold " + at);
        Assert.False(cell.IsFlagged);

        GameManager.instance.CurrentProgression.EnableFlag = true;
        s.Execute("hold " + at);
        Assert.True(cell.IsFlagged);
        Assert.Contains("#F", s.Execute("show"));
        s.Execute("hold " + at);
        Assert.False(cell.IsFlagged);

        // A tap on a flagged step only takes the flag off.
        GridCell step = g.GetAdjacentCubes()[0];
        // The flagged cell is one of the hero's steps, so the tap that follows would move the hero
        // if the flag did not stop it.
        s.Execute("hold " + step.GridIndex.X + " " + step.GridIndex.Y);
        Assert.True(step.IsFlagged);
        Tap(s, new[] { step.GridIndex.X, step.GridIndex.Y });
        Assert.False(step.IsFlagged);
        Assert.Equal(T.Start, Hero().Type);
    }

    [Fact]
    public void PauseBlocksTapsRetryReloadsAndNextPlaysTheNextLevel()
    {
        Session s = Play("1", 2, 0, 7);
        List<int[]> route = Route(Grid.instance.Board);
        Assert.Equal("", s.Execute("click Pause"));
        s.Execute("wait 1");
        Assert.Contains("pause menu open", s.Execute("show"));
        // While paused a tap still answers empty but the hero stays on Start.
        Tap(s, route[0]);
        Assert.Equal(T.Start, Hero().Type);
        Assert.Equal("", s.Execute("click Pause Resume"));
        // Resumed before the menu slid in, it stays out of view.
        s.Execute("click Pause");
        s.Execute("click Pause Resume");
        s.Execute("wait 1");
        // The panel's position shows the early Resume left it off screen.
        Assert.True(MenuPause.Instance.Content.anchoredPosition.y < -1000);
        Tap(s, route[0]);
        Assert.NotEqual(T.Start, Hero().Type);

        // Retried just after a death, the new board's hero is not taken by the old restart.
        DieOnce(s, route, 1f);
        Grid before = Grid.instance;
        Assert.Equal("", s.Execute("click Retry"));
        s.Execute("wait 12");
        Assert.NotSame(before, Grid.instance);
        Assert.Equal(T.Start, Hero().Type);
        Assert.NotEmpty(Grid.instance.GetAdjacentCubes());

        foreach (int[] step in Route(Grid.instance.Board)) Tap(s, step);
        s.Execute("wait 5");
        Assert.Equal("", s.Execute("click Next"));
        s.Execute("wait 12");
        Assert.Contains("Level Label: LEVEL 1-3", s.Execute("show"));
        // Next loads level 1-3, whose board is five cells high.
        Assert.Equal(5, Grid.instance.Height);
    }

    /// <summary>A board built by the game's Grid from rows given top row first, on the map scene.</summary>
    static Grid Board(params T[][] rowsFromTop)
    {
        // A throwaway session on an empty temp file brings up the host and its singletons before
        // the grid is built.
        new Session(Path.GetTempFileName()).Execute("wait 4");
        Grid g = LevelScene.BuildGrid(new GameObject("Test Grid"));
        g.Height = rowsFromTop.Length;
        g.Width = rowsFromTop[0].Length;
        g.Board = new Cell[g.Width, g.Height];
        for (int x = 0; x < g.Width; x++)
            for (int y = 0; y < g.Height; y++)
                g.Board[x, y] = new Cell(rowsFromTop[g.Height - 1 - y][x], new Vector2(x, y));
        // NewGrid creates the cell objects from Board; running the engine for a second lets them
        // settle before any check.
        g.NewGrid();
        Engine.RunSeconds(1);
        return g;
    }

    /// <summary>
    /// Top row Red Red End, middle row Red Count Blue, bottom row Start Red Red.
    /// </summary>
    static readonly T[][] Rows = { new[] { T.Red, T.Red, T.End }, new[] { T.Red, T.Count, T.Blue }, new[] { T.Start, T.Red, T.Red } };

    [Fact]
    public void CountAroundAndCountOnLineUntilCountHazardsButNotStartOrEnd()
    {
        Grid g = Board(Rows);
        // Around (1,1) the Reds are (0,2), (1,2), (0,1), (1,0) and (2,0), which gives 5. Start,
        // End and Blue are not counted.
        Assert.Equal(5, g.CountAround(T.Red, g.GetCell(1, 1)));
        // (2,2) has (1,2) Red, (1,1) Count and (2,1) Blue beside it, which gives 1.
        Assert.Equal(1, g.CountAround(T.Red, g.GetCell(2, 2)));
        // Start at (0,0) is beside (1,1) yet counts 0, as the method name's rule says.
        Assert.Equal(0, g.CountAround(T.Start, g.GetCell(1, 1)));
        // Going up from (2,0) passes Blue and reaches End, which is not counted, so the result is
        // 0.
        Assert.Equal(0, g.CountOnLineUntil(T.End, Sweeper.Directions.Up, false, new Sweeper.Coord(2, 0)));
        Assert.Equal(2, g.CountOnLineUntil(T.Red, Sweeper.Directions.Up, false, new Sweeper.Coord(0, 0)));
        Assert.Equal(2, g.CountOnLineUntil(T.Red, Sweeper.Directions.Right, false, new Sweeper.Coord(0, 0)));
        Assert.Equal(1, g.CountOnLineUntil(T.Red, Sweeper.Directions.Left, false, new Sweeper.Coord(2, 1)));
        // Column 1 holds Red (1,2), Count (1,1) and Red (1,0). The result 2 shows the start cell
        // itself is counted and the Count tile does not stop the walk.
        Assert.Equal(2, g.CountOnLineUntil(T.Red, Sweeper.Directions.Down, true, new Sweeper.Coord(1, 2)));
        // A partial count stops at a line guide.
        g.GetCell(1, 1).GetComponentInChildren<BlockCount>().CountType = BlockCount.CountTypes.Line;
        // As a line guide, (1,1) stops both walks after their start cell's single Red.
        Assert.Equal(1, g.CountOnLineUntil(T.Red, Sweeper.Directions.Down, true, new Sweeper.Coord(1, 2)));
        Assert.Equal(1, g.CountOnLineUntil(T.Red, Sweeper.Directions.Up, true, new Sweeper.Coord(1, 0)));
    }

    /// <summary>Runs a command to its end and checks that slot (x, y) holds the cell that was at from(x, y), placed there.</summary>
    static void Ends(Grid g, Command command, System.Func<int, int, int[]> from)
    {
        // Snapshot of every slot, so the lambda can name where each cell came from.
        GridCell[,] before = new GridCell[g.Width, g.Height];
        for (int x = 0; x < g.Width; x++)
            for (int y = 0; y < g.Height; y++)
                before[x, y] = g.GetCell(x, y);
        CmdManager.ExecCommand(command);
        // Three seconds let the command's motion finish before positions are compared with
        // GridToWorld.
        Engine.RunSeconds(3);
        for (int x = 0; x < g.Width; x++)
            for (int y = 0; y < g.Height; y++)
            {
                GridCell c = g.GetCell(x, y);
                Assert.Same(before[from(x, y)[0], from(x, y)[1]], c);
                Assert.Equal((x, y), (c.GridIndex.X, c.GridIndex.Y));
                Assert.True((c.transform.position - g.GridToWorld(c.GridIndex)).magnitude < 0.01f);
            }
    }

    [Fact]
    public void ShiftAndSwapCommandsLeaveEachCellInItsNewSlot()
    {
        Grid g = Board(Rows);
        // Column 1 rotates up by one and wraps: slot (1,1) holds the old (1,0), and slot (1,0)
        // holds the old (1,2). Each Ends call snapshots the board the previous command left, so
        // the steps build on one another.
        Ends(g, new ShiftLineCmd(g.GetCell(1, 0), Sweeper.Directions.Up), (x, y) => new[] { x, x == 1 ? (y + 2) % 3 : y });
        Ends(g, new ShiftLineCmd(g.GetCell(0, 2), Sweeper.Directions.Right), (x, y) => new[] { y == 2 ? (x + 2) % 3 : x, y });
        // Everything moves down one and wraps, so the top row takes the old bottom row.
        Ends(g, new ShiftAllCmd(Sweeper.Directions.Down), (x, y) => new[] { x, (y + 1) % 3 });
        Ends(g, new ShiftAllCmd(Sweeper.Directions.Left), (x, y) => new[] { (x + 1) % 3, y });
        // Columns 0 and 2 trade places and column 1 stays.
        Ends(g, new SwapLineCmd(g.GetCell(2, 0), Sweeper.Directions.Right), (x, y) => new[] { x == 0 ? 2 : x == 2 ? 0 : x, y });
        // Rows 0 and 1 trade places and row 2 stays.
        Ends(g, new SwapLineCmd(g.GetCell(0, 0), Sweeper.Directions.Up), (x, y) => new[] { x, y == 0 ? 1 : y == 1 ? 0 : y });
    }

    [Fact]
    public void TryTutorialCallNeedsTwoDeathsWithinThreeLevelsAndAFittingLevel()
    {
        // The board is built only to bring up GameManager.
        Board(Rows);
        GameManager gm = GameManager.instance;
        // The same call returns different results in turn, so each call changes GameManager's
        // state and these asserts depend on their order.
        Assert.False(gm.TryTutorialCall(false));
        Assert.True(gm.TryTutorialCall(false));
        Assert.False(gm.TryTutorialCall(false));
        for (int i = 0; i < 4; i++) gm.Won(0);
        Assert.False(gm.TryTutorialCall(false));
        Assert.False(gm.TryTutorialCall(false));
        Assert.True(gm.TryTutorialCall(true));

        // Island 1 past level 5 needs a special tile by the hero; island 3 a Count tile; island 2 none.
        Make.Set(gm, "m_CurrentLevelIndex", 7);
        Assert.False(gm.TryTutorialCall(true));
        Make.Set(gm, "m_CurrentIslandId", "3");
        Make.Set(gm, "m_CurrentLevelIndex", 2);
        Assert.True(gm.TryTutorialCall(true));
        Make.Set(gm, "m_CurrentIslandId", "2");
        Assert.False(gm.TryTutorialCall(true));
    }

    [Fact]
    public void LevelNavigationCrossesIslandsAndStopsAtTheLast()
    {
        new Session(Path.GetTempFileName());
        GameManager gm = GameManager.instance;
        Island[] islands = gm.CurrentProgression.Islands;
        Make.Set(gm, "m_CurrentLevelIndex", 2);
        Assert.False(gm.IsLastLevelOfCurrentIsland());
        // The level index is one-based: with 2 the next level is Levels[2], the third.
        Assert.Same(islands[0].Levels[2], gm.GetNextLevel());

        Make.Set(gm, "m_CurrentLevelIndex", 7);
        Assert.True(gm.IsLastLevelOfCurrentIsland());
        // Past island 1's level 7 the next level is the first level of the second island.
        Assert.Same(islands[1].Levels[0], gm.GetNextLevel());
        gm.GoToNextLevel();
        Assert.Same(islands[1], gm.GetCurrentIslandIndexPair().Island);
        Assert.Same(islands[1].Levels[0], gm.GetCurrentLevel());

        Make.Set(gm, "m_CurrentIslandId", "4");
        Make.Set(gm, "m_CurrentLevelIndex", 2);
        // Island 4 at level 2 has no next level; GoToNextLevel then leaves the current level
        // unchanged.
        Assert.Null(gm.GetNextLevel());
        gm.GoToNextLevel();
        Assert.Same(islands[3].Levels[1], gm.GetCurrentLevel());

        // Won keeps the best score.
        gm.GetCurrentLevel().Score = 3;
        // A score of 1 does not lower the stored 3, and the level is still marked unlocked and
        // won.
        gm.Won(1);
        Assert.Equal(3, gm.GetCurrentLevel().Score);
        Assert.True(gm.GetCurrentLevel().Unlocked && gm.WonLastLevel);
    }
}
