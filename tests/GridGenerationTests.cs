/*
 * Checks the random board generator through its success and failure callbacks. Over 20 seeds, each
 * board must hold one Start and one End, the asked counts of special tiles and portal pairs, and
 * be winnable in exactly Moves taps. Walk decides winnability by a depth-first search that replays
 * the tile rules, building a new board whenever tiles move. A separate test traces how ShiftArray
 * wraps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Cell = GridGeneration.Cell;
using T = Sweeper.Types;

public class GridGenerationTests
{
    /// <summary>
    /// Arrive indexes these by (int)Direction: index 0 steps +y, 1 steps −y, 2 steps −x and 3 steps
    /// +x. Taps tries the neighbours in this order.
    /// </summary>
    static readonly int[] Dx = { 0, 0, -1, 1 }, Dy = { 1, -1, 0, 0 };

    /// <summary>
    /// Adds a fresh generator and checks that it registered itself as GridGeneration.instance, so
    /// the static singleton is the one under test.
    /// </summary>
    static GridGeneration Make(int w, int h, int moves, int qtThrow, int qtLine, int qtBoard, int qtSwap, bool blockRadials, int qtPortal = 0)
    {
        var g = new GameObject("Grid Generation").AddComponent<GridGeneration>();
        Assert.Same(g, GridGeneration.instance);
        g.Width = w; g.Height = h; g.Moves = moves; g.BlockRadials = blockRadials;
        g.QtThrow = qtThrow; g.QtMoveLine = qtLine; g.QtMoveBoard = qtBoard; g.QtSwap = qtSwap; g.QtPortal = qtPortal;
        return g;
    }

    [Theory]
    [InlineData(4, 4, 6, 1, 1, 0, 0, false, 0)]
    [InlineData(5, 5, 10, 1, 1, 1, 1, false, 1)]
    [InlineData(4, 5, 9, 0, 0, 2, 2, true, 1)]
    [InlineData(5, 5, 14, 2, 1, 1, 1, true, 2)]
    public void GeneratedBoardIsWalkableWithTheAskedTiles(int w, int h, int moves, int qtThrow, int qtLine, int qtBoard, int qtSwap, bool blockRadials, int qtPortal)
    {
        var g = Make(w, h, moves, qtThrow, qtLine, qtBoard, qtSwap, blockRadials, qtPortal);
        int counts = 0;
        for (int seed = 0; seed < 20; seed++)
        {
            bool ok = false, failed = false;
            g.SetSuccess(() => ok = true);
            g.SetFailure(() => failed = true);
            Random.InitState(seed);
            g.GenerateRandom();
            Assert.True(ok && !failed, "seed " + seed);

            var n = new Dictionary<T, int>();
            foreach (Cell c in g.Grid)
            {
                n[c.Type] = n.GetValueOrDefault(c.Type) + 1;
            }
            Assert.Equal(1, n.GetValueOrDefault(T.Start));
            Assert.Equal(1, n.GetValueOrDefault(T.End));
            Assert.Equal(new[] { qtThrow, qtLine, qtBoard, qtSwap },
                new[] { n.GetValueOrDefault(T.Throw), n.GetValueOrDefault(T.MoveLine), n.GetValueOrDefault(T.MoveBoard), n.GetValueOrDefault(T.Swap) });
            // Portals come as entry and exit, so qtPortal pairs give 2 × qtPortal Portal tiles,
            // and qtPortal of them are entries.
            Assert.Equal(new[] { 2 * qtPortal, qtPortal }, new[] { n.GetValueOrDefault(T.Portal), g.Grid.Cast<Cell>().Count(c => c.IsEntry) });
            counts += n.GetValueOrDefault(T.Count);

            // A walk of exactly Moves taps passing every tile that is not Red or Count: so every tile
            // off the route is Red or Count.
            Assert.True(new Walk(g.Grid, moves).Found(), "seed " + seed);
        }
        // With BlockRadials set, no board may hold a Count tile; without it, at least one of the
        // 20 boards must.
        Assert.Equal(blockRadials, counts == 0);
    }

    [Fact]
    public void FailsWhenTheNumbersCannotBeMet()
    {
        // The first asks for 21 moves on 16 cells; the second asks for 4 moves with four special
        // tiles. Only failure may be reported.
        foreach (var g in new[] { Make(4, 4, 4 * 4 + 5, 0, 0, 0, 0, false), Make(5, 5, 4, 2, 1, 1, 0, false) })
        {
            bool ok = false, failed = false;
            g.SetSuccess(() => ok = true);
            g.SetFailure(() => failed = true);
            g.GenerateRandom();
            Assert.True(failed && !ok);
        }
    }

    [Fact]
    public void ShiftArrayWrapsOnBothAxes()
    {
        int[,] m = { { 1, 2, 3 }, { 4, 5, 6 } };   // m[x, y]: column x = 0 holds 1, 2, 3
        // Up from (0, 0) rotates column 0 toward higher y with wrap, so 1, 2, 3 becomes 3, 1, 2;
        // column 1 is untouched.
        Sweeper.ShiftArray(m, Sweeper.Directions.Up, new Sweeper.Coord(0, 0));
        Assert.Equal(new[] { 3, 1, 2, 4, 5, 6 }, new[] { m[0, 0], m[0, 1], m[0, 2], m[1, 0], m[1, 1], m[1, 2] });
        // Left rotates row y = 2 toward lower x, so the values 2 and 6 at x = 0 and x = 1 become 6
        // and 2; m[0,0] stays 3.
        Sweeper.ShiftArray(m, Sweeper.Directions.Left, new Sweeper.Coord(0, 2));
        Assert.Equal(new[] { 6, 2, 3 }, new[] { m[0, 2], m[1, 2], m[0, 0] });
    }

    // Plays the board as the game does: taps onto neighbours not passed and not Count, Red kills,
    // End wins, special tiles act once when first stepped on and the hero rides the moved tiles.
    // Route holds the taps of the walk found, each on the board as it stands then.
    public class Walk
    {
        /// <summary>
        /// m_Route counts the tiles that are neither Red nor Count: how many must be passed by the
        /// time End is reached.
        /// </summary>
        readonly int m_W, m_H, m_Moves, m_Route;
        readonly Cell[,] m_Start;
        public readonly List<int[]> Route = new List<int[]>();

        public Walk(Cell[,] grid, int moves)
        {
            m_Start = grid;
            m_W = grid.GetLength(0); m_H = grid.GetLength(1); m_Moves = moves;
            foreach (Cell c in grid)
            {
                if (c.Type != T.Red && c.Type != T.Count) m_Route++;
            }
        }

        public bool Found()
        {
            for (int x = 0; x < m_W; x++)
                for (int y = 0; y < m_H; y++)
                    if (m_Start[x, y].Type == T.Start) return Arrive(m_Start, x, y, new HashSet<Cell>(), 0);
            return false;
        }

        bool Arrive(Cell[,] b, int x, int y, HashSet<Cell> passed, int taps)
        {
            Cell c = b[x, y];
            // A tile already passed does nothing again; the hero just taps on from it.
            if (!passed.Add(c)) return Taps(b, x, y, passed, taps);
            // nx, ny is the neighbour the tile points to, wrapping at the edges; moving tiles
            // carry the hero there.
            int d = (int)c.Direction, nx = (x + Dx[d] + m_W) % m_W, ny = (y + Dy[d] + m_H) % m_H;
            switch (c.Type)
            {
                case T.Red: case T.Count: return false;
                // Winning needs exactly Moves taps and every route tile passed, End included.
                case T.End: return taps == m_Moves && passed.Count == m_Route;
                case T.Throw:
                    // A throw lands two cells on without wrapping and costs no tap; a landing off
                    // the board fails the branch.
                    int tx = x + 2 * Dx[d], ty = y + 2 * Dy[d];
                    return tx >= 0 && tx < m_W && ty >= 0 && ty < m_H && Arrive(b, tx, ty, passed, taps);
                case T.Portal:
                    return c.IsEntry ? Arrive(b, (int)c.Target.x, (int)c.Target.y, passed, taps) : Taps(b, x, y, passed, taps);
                case T.MoveLine: case T.MoveBoard: case T.Swap:
                    var n = new Cell[m_W, m_H];
                    for (int i = 0; i < m_W; i++)
                        for (int j = 0; j < m_H; j++)
                        {
                            // Swap exchanges column x with nx, or row y with ny. MoveLine shifts
                            // the hero's row (horizontal) or column one step with wrap, and
                            // MoveBoard shifts the whole board. For example, MoveLine +x at x = 3
                            // on a 4-wide board gives nx = 0 and n[0, y] = b[3, y], so the hero
                            // still stands on his tile.
                            if (c.Type == T.Swap)
                                n[i, j] = Dx[d] != 0 ? b[i == x ? nx : i == nx ? x : i, j] : b[i, j == y ? ny : j == ny ? y : j];
                            else if (c.Type == T.MoveBoard || (Dx[d] != 0 ? j == y : i == x))
                                n[i, j] = b[(i - Dx[d] + m_W) % m_W, (j - Dy[d] + m_H) % m_H];
                            else
                                n[i, j] = b[i, j];
                        }
                    return Taps(n, nx, ny, passed, taps);
            }
            return Taps(b, x, y, passed, taps);
        }

        bool Taps(Cell[,] b, int x, int y, HashSet<Cell> passed, int taps)
        {
            for (int d = 0; d < 4 && taps < m_Moves; d++)
            {
                int nx = x + Dx[d], ny = y + Dy[d];
                // Taps never wrap. A Red neighbour may be tapped (Arrive then fails), but a Count
                // neighbour is never entered.
                if (nx >= 0 && nx < m_W && ny >= 0 && ny < m_H && !passed.Contains(b[nx, ny]) && b[nx, ny].Type != T.Count)
                {
                    Route.Add(new[] { nx, ny });
                    // Each branch gets its own copy of passed, so backtracking needs no undo.
                    // Route is pushed and popped, so in the end it holds only the winning taps.
                    if (Arrive(b, nx, ny, new HashSet<Cell>(passed), taps + 1)) return true;
                    Route.RemoveAt(Route.Count - 1);
                }
            }
            return false;
        }
    }
}
