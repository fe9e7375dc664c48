using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Makes a random board: one Start, one End and a route of Moves taps between them that holds the
/// asked special tiles. The route is found by playing each special's effect on the board as it is
/// built; every tile off the route is a hazard, or a Count tile unless BlockRadials.
/// </summary>
public class GridGeneration : MonoBehaviour
{
    public class Cell
    {
        public Sweeper.Types Type;
        public Sweeper.Directions Direction;
        public bool IsEntry;
        public Vector2 Target;

        public Cell(Sweeper.Types type, Vector2 position)
        {
            Type = type;
        }
    }

    public static GridGeneration instance;

    public int Width;
    public int Height;
    public int Moves;
    public bool BlockRadials;
    public int QtThrow;
    public int QtMoveLine;
    public int QtMoveBoard;
    public int QtSwap;
    public int QtPortal;

    // The board as it is before any effect; null after a failure.
    [HideInInspector]
    public Cell[,] Grid;

    private const int MaxAttempts = 2000;
    // One hazard in this many becomes a Count tile.
    private const int CountChance = 6;

    // Indexed by Sweeper.Directions: Up is a higher y, Right a higher x.
    private static readonly int[] m_Dx = { 0, 0, -1, 1 };
    private static readonly int[] m_Dy = { 1, -1, 0, 0 };

    private System.Action m_Success;
    private System.Action m_Failure;
    private System.Random m_Rnd;

    // The same cells as Grid, moved about by the effects played so far, and the hero on it.
    private Cell[,] m_Board;
    private int m_X, m_Y;

    void Awake()
    {
        instance = this;
    }

    public void SetSuccess(System.Action success)
    {
        m_Success = success;
    }

    public void SetFailure(System.Action failure)
    {
        m_Failure = failure;
    }

    public void GenerateRandom()
    {
        m_Rnd = new System.Random(Random.Range(int.MinValue, int.MaxValue));

        // Which tap steps on which special; the other taps step on Blue, and the last one on End.
        Sweeper.Types[] plan = new Sweeper.Types[System.Math.Max(Moves - 1, 0)];
        Sweeper.Types[] kinds = { Sweeper.Types.Throw, Sweeper.Types.MoveLine, Sweeper.Types.MoveBoard, Sweeper.Types.Swap, Sweeper.Types.Portal };
        int[] counts = { QtThrow, QtMoveLine, QtMoveBoard, QtSwap, QtPortal };
        int specials = 0;
        for (int k = 0; k < kinds.Length; k++)
        {
            for (int n = 0; n < counts[k] && specials < plan.Length; n++)
            {
                plan[specials++] = kinds[k];
            }
        }

        // Start, one tile a tap and one landing a throw or exit a portal must fit, and every special
        // needs a tap after it.
        bool fits = Moves >= 1 && specials == counts.Sum() &&
                    1 + Moves + QtThrow + QtPortal <= Width * Height;

        for (int attempt = 0; fits && attempt < MaxAttempts; attempt++)
        {
            Sweeper.ShuffleArray(plan, m_Rnd);
            if (TryRoute(plan))
            {
                PlaceCounts();
                m_Success();
                return;
            }
        }

        Grid = null;
        m_Failure();
    }

    // Walks a new route from a random Start; false when the hero gets stuck.
    private bool TryRoute(Sweeper.Types[] plan)
    {
        Grid = new Cell[Width, Height];
        m_Board = new Cell[Width, Height];
        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                Grid[x, y] = m_Board[x, y] = new Cell(Sweeper.Types.Red, new Vector2(x, y));
            }
        }

        m_X = m_Rnd.Next(Width);
        m_Y = m_Rnd.Next(Height);
        m_Board[m_X, m_Y].Type = Sweeper.Types.Start;

        for (int tap = 0; tap < Moves; tap++)
        {
            // A tap goes to a neighbour not yet on the route: still Red, so never passed or Count.
            if (!MoveToFree(1, out _))
            {
                return false;
            }

            Cell cell = m_Board[m_X, m_Y];
            cell.Type = tap == Moves - 1 ? Sweeper.Types.End : plan[tap];
            Sweeper.Directions direction = (Sweeper.Directions)m_Rnd.Next(4);

            switch (cell.Type)
            {
                case Sweeper.Types.Throw:
                    // Thrown 2 cells on, onto a new Blue tile; the cell jumped over is untouched.
                    if (!MoveToFree(2, out direction))
                    {
                        return false;
                    }
                    m_Board[m_X, m_Y].Type = Sweeper.Types.Blue;
                    break;
                case Sweeper.Types.MoveLine:
                    Sweeper.ShiftArray(m_Board, direction, new Sweeper.Coord(m_X, m_Y));
                    MoveHero(direction);
                    break;
                case Sweeper.Types.MoveBoard:
                    // Every column for Up/Down (axis X), every row for Left/Right (axis Y).
                    for (int i = 0; i < (Sweeper.IsVertical(direction) ? Width : Height); i++)
                    {
                        Sweeper.ShiftArray(m_Board, direction, new Sweeper.Coord(i, i));
                    }
                    MoveHero(direction);
                    break;
                case Sweeper.Types.Swap:
                    SwapLine(direction);
                    break;
                case Sweeper.Types.Portal:
                    // The hero goes on from an exit on a free cell; the entrance finds it by its
                    // place on the board as it stands now.
                    if (!PlaceExit(cell))
                    {
                        return false;
                    }
                    break;
            }

            if (cell.Type != Sweeper.Types.Blue && cell.Type != Sweeper.Types.End)
            {
                cell.Direction = direction;
            }
        }

        return true;
    }

    // Moves the hero `distance` cells, in a random direction, onto a cell still Red.
    private bool MoveToFree(int distance, out Sweeper.Directions direction)
    {
        Sweeper.Directions[] directions = { Sweeper.Directions.Up, Sweeper.Directions.Down, Sweeper.Directions.Left, Sweeper.Directions.Right };
        Sweeper.ShuffleArray(directions, m_Rnd);

        foreach (Sweeper.Directions d in directions)
        {
            int x = m_X + m_Dx[(int)d] * distance;
            int y = m_Y + m_Dy[(int)d] * distance;
            if (x >= 0 && x < Width && y >= 0 && y < Height && m_Board[x, y].Type == Sweeper.Types.Red)
            {
                m_X = x;
                m_Y = y;
                direction = d;
                return true;
            }
        }

        direction = Sweeper.Directions.Up;
        return false;
    }

    private bool PlaceExit(Cell entrance)
    {
        List<int> free = new List<int>();
        for (int i = 0; i < Width * Height; i++)
        {
            if (m_Board[i % Width, i / Width].Type == Sweeper.Types.Red)
            {
                free.Add(i);
            }
        }
        if (free.Count == 0)
        {
            return false;
        }

        int exit = free[m_Rnd.Next(free.Count)];
        m_X = exit % Width;
        m_Y = exit / Width;
        m_Board[m_X, m_Y].Type = Sweeper.Types.Portal;
        entrance.IsEntry = true;
        entrance.Target = new Vector2(m_X, m_Y);
        return true;
    }

    // The hero rides its tile one line on, wrapping at the edges.
    private void MoveHero(Sweeper.Directions d)
    {
        m_X = (m_X + m_Dx[(int)d] + Width) % Width;
        m_Y = (m_Y + m_Dy[(int)d] + Height) % Height;
    }

    // Swaps the hero's line with the next one in d (as SwapLineCmd does); the hero goes along.
    private void SwapLine(Sweeper.Directions d)
    {
        int x = m_X, y = m_Y;
        MoveHero(d);

        if (Sweeper.IsVertical(d))
        {
            for (int i = 0; i < Width; i++)
            {
                Exchange(i, y, i, m_Y);
            }
        }
        else
        {
            for (int i = 0; i < Height; i++)
            {
                Exchange(x, i, m_X, i);
            }
        }
    }

    private void Exchange(int ax, int ay, int bx, int by)
    {
        Cell temp = m_Board[ax, ay];
        m_Board[ax, ay] = m_Board[bx, by];
        m_Board[bx, by] = temp;
    }

    private void PlaceCounts()
    {
        if (BlockRadials)
        {
            return;
        }

        foreach (Cell cell in Grid)
        {
            if (cell.Type == Sweeper.Types.Red && m_Rnd.Next(CountChance) == 0)
            {
                cell.Type = Sweeper.Types.Count;
            }
        }
    }
}
