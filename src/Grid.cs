using peldador.Utils;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Grid : MonoBehaviour
{
    /// <summary>
    /// Indexed [x, y], with x the column and y the row counted from the bottom (row 0 sits lowest
    /// in world space). GetCell and SetCell check bounds against Width and Height, so this array
    /// must be rebuilt whenever those change.
    /// </summary>
    private GridCell[,] m_Cells;

    [HideInInspector]
    public GridGeneration.Cell[,] Board;

    /// <summary>
    /// Read by every loop and by the position maths; it must not change between GenerateEmptyGrid
    /// and the later calls, or the loops and m_Cells disagree.
    /// </summary>
    public int Width;
    public int Height;


    [Header("NewGridAnim Timings")]
    public float DropWait = 0.1f;
    public float DropDuration = 1f;
    /// <summary>
    /// HintWait spaces out the start of the guide slide-ins, and HintDuration is the length of each
    /// one.
    /// </summary>
    public float HintWait = 0.05f;
    public float HintDuration = 0.4f;

    /// <summary>
    /// World distance between cell centres; GenerateEmptyGrid, GridToWorld and WorldToGrid all use
    /// it, so cell placement and coordinate conversion stay in agreement.
    /// </summary>
    public float SpacingX;
    public float SpacingY;

    /// <summary>
    /// Offsets that place row guides left of column 0 and column guides above the top row, both
    /// when created and when animated in.
    /// </summary>
    public float TextSpacingX;
    public float TextSpacingY;

    [HideInInspector]
    public TextSelector[] RowNumbers;

    [HideInInspector]
    public TextSelector[] ColumnNumbers;

    /// <summary>
    /// Coordinate of the first Start cell GetStartBlock finds, or null if the board has none, which
    /// stops InitializeGame early.
    /// </summary>
    private Sweeper.Coord m_StartBlock;

    [HideInInspector]
    public static GameObject PlayerObject;

    /// <summary>
    /// Cells currently highlighted as legal next moves. Created lazily by ClearAdjacentList, so
    /// GetAdjacentCubes returns null until that has run once.
    /// </summary>
    private List<GridCell> m_AdjacentBlocks;

    [Space]
    public bool IsTutorialStatic = false;
    public bool LastTutorial = false;

    /// <summary>
    /// Holds a single handler, replaced by EvtSpecial_Set, and is raised when the player first
    /// lands on a special cell other than Start.
    /// </summary>
    private event Action EvtSpecial;

    /// <summary>
    /// Handlers accumulate through EvtDie_Add; Lose raises them, and Win clears them when moving on
    /// to the next tutorial.
    /// </summary>
    private event Action EvtDie;

    /// <summary>
    /// Single handler replaced by EvtOutOfScreen_Set and raised when any move-out animation
    /// finishes.
    /// </summary>
    private event Action EvtOutOfScreen;

    /// <summary>
    /// NewGrid replaces its handlers with PreparePlayer; the entry animations raise it only when
    /// their callReady argument is true.
    /// </summary>
    public event Action Evt_GridReady;

    private event Action EvtScoreScreen;


    [HideInInspector]
    public bool m_GameOver = false;

    [Space]
    public bool UsingProcManager = false;

    private int MoveCount = 0;

    [Space]
    public Transform Background;
    public Image Base;

    /// <summary>
    /// Reset to 3 by NewGameConfig and lowered by one for each death outside static tutorials; at 0
    /// Lose shows the lose screen instead of restarting.
    /// </summary>
    private int m_Lives = 3;



    /// <summary>
    /// OriginGridIndex of each cell the player died on. After a restart those cells are marked
    /// passed, and ToggleAllCovers leaves their covers alone.
    /// </summary>
    private List<Sweeper.Coord> m_DeathPoints;
    /// <summary>
    /// Skull objects spawned by ShowDeathPoints and destroyed by ClearDeathObjects.
    /// </summary>
    private List<GameObject> m_DeathObjects;

    [HideInInspector]
    public bool BlockAdjList = false;
    /// <summary>
    /// Count cells collected by ApplyBlocks, which RefreshRadials activates after the other cells'
    /// events are cleared.
    /// </summary>
    private List<GridCell> m_Radials;

    [Space]
    public float m_ShiftAnimDuration = 0.2f;

    /// <summary>
    /// Distance the cells and guides are pushed out before the entry animations; the move-out
    /// animations use fractions of it.
    /// </summary>
    private int offset = 40;

    // Hack for race condition  with block creation and static ref cast
    public static Grid instance;

    void Awake()
    {
        // Created here so a RefreshRadials call before ApplyBlocks iterates an empty list.
        m_Radials = new List<GridCell>();
        instance = this;
    }

    public void SetShown(bool value)
    {
        // Only renderers are switched, so the objects stay active and their scripts and coroutines
        // keep running while hidden.
        SpriteRenderer[] all_spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < all_spriteRenderers.Length; i++)
            all_spriteRenderers[i].enabled = value;
        
        // TextMesh draws through the MeshRenderer on the same object, so that renderer is what
        // gets toggled.
        TextMesh[] all_textMeshes = gameObject.GetComponentsInChildren<TextMesh>();
        for (int i = 0; i < all_textMeshes.Length; i++)
            all_textMeshes[i].GetComponent<MeshRenderer>().enabled = value;
    }


    public void EvtSpecial_Set(Action a)
    {
        // Assignment, not +=, so any earlier handler is dropped.
        EvtSpecial = a;
    }

    public void EvtDie_Add(Action a)
    {
        // Accumulates; each call adds one more handler that Lose will raise.
        EvtDie += a;
    }

    public void EvtScoreScreen_Add(Action a)
    {
        EvtScoreScreen += a;
    }

    public void EvtOutOfScreen_Set(Action a)
    {
        // Assignment, so only the latest handler runs when a move-out animation ends.
        EvtOutOfScreen = a;
    }

    public void NewGrid()
    {
        // Plain assignment wipes any handlers left from an earlier level before PreparePlayer is
        // installed. Nothing here raises the event; NewGridAnimation with callReady does.
        Evt_GridReady = PreparePlayer;

        // The runtime path, which takes prefabs from GlobalPrefabs and colours from the current
        // island.
        this.GenerateEmptyGrid(false);
        NewGameConfig();
        // Needs the cells from GenerateEmptyGrid and a Board of the same size, and must come
        // before InitializeGame, which reads the cell types it sets.
        ApplyBlocks(false);
        
        InitializeGame();

        // Added after PreparePlayer, so particles and animations start after the player release is
        // scheduled.
        Evt_GridReady += () => { ToggleCellParticlesAndAnimations(true); };
    }

    void NewGameConfig()
    {   
        m_Lives = 3;
        m_DeathPoints = new List<Sweeper.Coord>();
        CodeAnimationManager.Initialize();
        // Reuses the existing player if there is one and rebinds its animation events to this
        // grid.
        InstantiatePlayer();
    }


    //Places the Player on the start block, refreshes the guides and covers everything
    private void InitializeGame()
    {
        CmdManager.ClearList();
        m_GameOver = false;


        RandomCovers();
        // Must follow ApplyBlocks, since it looks for a cell whose type is already Start.
        GetStartBlock();


        // With no Start cell the guides, radials and player placement are all skipped, and the
        // player stays where it was.
        if (m_StartBlock == null)
        {
            Debug.LogError("There is no Start Block!");
            return;
        }


        // Turns off the highlights of the last move targets before the board starts again.
        ClearAdjacentList();

        // Column and row counts are recomputed from the current cell types.
        RefreshGuides();

        RefreshRadials();

        // Puts the player one unit along negative local z from the start cell's centre, as a child
        // of that cell so it follows the cell, and resets its animation to the claw pose.
        Action action = delegate
        {
            PlayerObject.transform.SetParent(GetCell(this.m_StartBlock.X, this.m_StartBlock.Y).transform);
            PlayerObject.transform.localPosition = -Vector3.forward;
            PlayerObject.GetComponent<CharacterAnimation>().ResetAnimation();
            PlayerObject.GetComponent<CharacterAnimation>().SetPositionToClaw();
        };

        // Runs through GameManager after 0.2 seconds, so the player is not yet on the start cell
        // when InitializeGame returns.
        GameManager.instance.CallDelayed(action, 0.2f);
    }

    /// <summary>
    /// For every cell holding a SpecialBlock child, plays and shows its Animation or stops and
    /// hides it, then starts or stops its ParticleSystem. Portal exit cells are skipped for
    /// particles, so their particles stay in whatever state they were in; other special cells and
    /// portal entrances follow the flag.
    /// </summary>
    public void ToggleCellParticlesAndAnimations(bool on)
    {
        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                if (GetCell(i, j).GetComponentInChildren<SpecialBlock>() != null)
                {
                    Animation anim = GetCell(i, j).GetComponentInChildren<SpecialBlock>().Anim;

                    if (anim != null)
                    {
                        if (on)
                        {
                            anim.gameObject.SetActive(true);
                            anim.Play();
                        }
                        else
                        {
                            anim.Stop();
                            anim.gameObject.SetActive(false);
                        }
                    }


                    ParticleSystem particle = GetCell(i, j).GetComponentInChildren<SpecialBlock>().Particle;

                    if (particle != null)
                    {
                        if (GetCell(i, j).Type != Sweeper.Types.Portal || GetCell(i, j).IsEntry)
                        {
                            if (on)
                            {
                                // Checking isPlaying avoids restarting a system that is already
                                // running, which would reset its particles.
                                if(!particle.isPlaying)
                                    particle.Play();
                            }
                            else
                            {
                                if(particle.isPlaying)
                                    particle.Stop();
                            }
                        }
                    }

                }

            }
        }
    }

    //Animation SwingIn for the newly generated grid
    public void NewGridAnimation(bool callReady = false, bool movefromright = false)
    {
        // Renderers are switched on and every coverable cell is covered without animation before
        // the board moves in.
        SetShown(true);
        ToggleAllCovers(true, false);


        // The slide-in moves the whole grid; otherwise each cell drops in along a spiral. In both
        // cases callReady decides whether Evt_GridReady fires at the end.
        if (movefromright)
        {
            MoveInFromRight(0f, callReady);
        }
        else
        {
            StartCoroutine(Anim_NewGrid(callReady));
        }
    }


    
    /// <summary>
    /// Evt_GridReady's first handler; releases the player half a second after the board is ready.
    /// </summary>
    public void PreparePlayer()
    {
        GameManager.instance.CallDelayed(ReleasePlayer, 0.5f);
    }

    void ReleasePlayer()
    {
        //Karakterin ilkin cagrilisinda Mavi bloklarin pitch-ini BlueCube.cs-de deyisik oldugundan
        //normal sora bilsinler deye pitch 1-e gaytarilir
        BlueCube.bluePitch = 1f;


        var character_animation = PlayerObject.GetComponent<CharacterAnimation>();
        // Subscribed before ClawRelease, so when the release animation ends the player is resolved
        // onto the cell it fell to through PlayerOnNewBlock.
        character_animation.Evt_AnimEnded += PlayerOnNewBlock;
        character_animation.ClawRelease();

    }

    //RefreshGuides-a bezen ehtiyac olur mesele, mesela Count istifade edirse;
    //Count isdifade eden bloklarin da perspektividen baxilinda hansilardan menbe aldigini bilmeliyik
    //Bu yuzden RefreshGuides-dan sonra RefreshRadials da cagirilmasi optimaldir.
    public void RefreshRadials()
    {
        // Clears events on every cell except Count cells, then calls ActivateBlock on each Count
        // cell collected by ApplyBlocks, so the Count cells keep their own events.
        ClearAllBlockEvents();
        foreach (var radial in m_Radials)
        {
            radial.ActivateBlock();
        }
    }

    public Player GetPlayer()
    {
        return PlayerObject.GetComponent<Player>();
    }

    void RandomCovers()
    {
        // Seeding from the instance ID gives the same cover pattern each time the same Grid object
        // is reset within a run.
        int seed = gameObject.GetInstanceID();
        System.Random rnd = new System.Random(seed);


        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                // Plain cells and portal exits get a random cover; rnd.Next(5, 9) returns 5 to 8,
                // giving "GameSprites/NormalBlock05" to "GameSprites/NormalBlock08".
                if (GetCell(i, j).IsSpecial() == false || (GetCell(i, j).Type == Sweeper.Types.Portal && !GetCell(i, j).IsEntry))
                {
                    GetCell(i, j).Cover.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("GameSprites/NormalBlock0" + rnd.Next(5, 9));

                    continue;
                }

                // Every other special cell, including portal entrances, gets the same cover
                // sprite, so they look different from plain cells.
                GetCell(i, j).Cover.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("GameSprites/NormalBlock09");
            }
        }
    }

    // Creates the empty grid to be filled in with blocks
    public void GenerateEmptyGrid(bool fromEditor)
    {
        // fromEditor chooses Resources.Load, usable in the editor, or the runtime GlobalPrefabs
        // dictionary; the bool the delegate returns is not checked.
        GameObject cell_prefab = null;
        Func<bool> load_cell_prefab = delegate
        {
            cell_prefab = (fromEditor == true) ? Resources.Load("Grid Cell") as GameObject : GlobalPrefabs.Prefabs["Grid Cell"];
            return cell_prefab != null;
        };

        // A static tutorial is laid out in the scene, so its cells are read into m_Cells and Board
        // here, before the old holder is destroyed below; the board is then rebuilt from that
        // Board.
        if (IsTutorialStatic)
        {
            FillCells();
        }

        // Destroy all child blocks
        Transform holder = transform.Find("Block Holder");
        // DestroyImmediate rather than Destroy, so the old holder is gone at once and a later
        // Find("Block Holder") in the same frame cannot return it.
        if (holder != null) { DestroyImmediate(holder.gameObject); }


        // Create new one
        holder = new GameObject("Block Holder").transform;



        Action instantiate_grid = delegate
        {
            // The outer loop runs over rows and the inner loop over columns, which is the child
            // order FillCells later depends on.
            m_Cells = new GridCell[this.Width, this.Height];
            for (int i = 0; i < Height; i++)
            {

                for (int j = 0; j < Width; j++)
                {
                    GameObject cell = Instantiate(cell_prefab, Vector3.zero, Quaternion.identity);
                    cell.transform.SetParent(holder);
                    // Centres the board on the holder. With Width 4 and SpacingX 2, column 0 sits
                    // at (-2 + 0 + 0.5) × 2 = -3 and column 3 at +3; GridToWorld uses the same
                    // formula.
                    cell.transform.localPosition = new Vector3((-Width / 2f + j + 0.5f) * SpacingX, (-Height / 2f + i + 0.5f) * SpacingY, 0f);

                    cell.name = "Grid Cell " + j + ":" + i;
                    SetCell(j, i, cell.GetComponent<GridCell>());
                    // GridIndex starts equal to the array slot; RestartGrid later uses
                    // OriginGridIndex, not this value, to put cells back.
                    GetCell(j, i).GridIndex = new Sweeper.Coord(j, i);
                }
            }


            // The holder is parented only after the cells are placed, then zeroed so the cell
            // positions become relative to the grid.
            holder.SetParent(transform);
            holder.localPosition = Vector3.zero;

            

            // New cells start uncovered; the entry animations and InitializeGame's callers cover
            // them later.
            ToggleAllCovers(false, false);
            // Camera zoom grows with board size: Width 5 and Height 6 give 4.5 + 1.32 + 6 = 11.82.
            Camera.main.orthographicSize = 0.9f * Width + 0.22f * Height + 6f;


            // RESIZING THE BACKGROUND BASE

            if (Base)
            {
                // Width 5 gives 2 × 6 + 0.6 = 12.6 units across, enough to frame the cells plus a
                // margin.
                float horSize = 2 * (Width + 1)  + 0.6f;
                float verSize = 2 * (Height + 1) + 0.6f;

                Base.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, horSize);
                Base.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical  , verSize);

                // GameManager exists only at runtime, so colouring is skipped for editor builds.
                if (!fromEditor)
                {
                    Base.color = GameManager.instance.GetCurrentIslandIndexPair().Island.Background;
                }
            }


            if (Background && !fromEditor)
            {
                Background.Find("Background").GetComponent<Image>().color = GameManager.instance.GetCurrentIslandIndexPair().Island.Background;
                Background.Find("Tiled")     .GetComponent<Image>().color = GameManager.instance.GetCurrentIslandIndexPair().Island.Pattern;
            }

            // Runs last because the guides are positioned from the cells' local positions.
            InstantiateGuides(fromEditor);
        };

        load_cell_prefab(); //load cell prefab
        instantiate_grid(); //Instantiate whole grid

    }

    public List<GridCell> GetAdjacentCubes()
    {
        // Returns the live list, so callers see later changes and cleared contents.
        return m_AdjacentBlocks;
    }

    //Gets the Text Selector ready ; for Left and Up
    public void InstantiateGuides(bool fromEditor)
    {
        Transform holder = transform.Find("Text Holder");
        // Old guides are removed immediately so Find cannot pick them up again.
        if (holder != null) { DestroyImmediate(holder.gameObject); }

        holder = new GameObject("Text Holder").transform;

        var prefab_side = (fromEditor == true) ? Resources.Load("Text Selector (Side)") : GlobalPrefabs.Prefabs["Text Selector (Side)"];


        RowNumbers = new TextSelector[Height];
        for (int i = 0; i < Height; i++)
        {
            RowNumbers[i] = (Instantiate(prefab_side, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<TextSelector>();
            // Sits TextSpacingX left of column 0 in cell-local space; the z offset of i gives each
            // row guide its own depth.
            RowNumbers[i].transform.localPosition = GetCell(0, i).transform.localPosition - Vector3.right * TextSpacingX + Vector3.forward * i;
            RowNumbers[i].transform.name = "Text Selector Side " + i;
            RowNumbers[i].transform.SetParent(holder);
        }


        var prefab_top = (fromEditor == true) ? Resources.Load("Text Selector (Top)") as GameObject : GlobalPrefabs.Prefabs["Text Selector (Top)"];


        ColumnNumbers = new TextSelector[Width];
        for (int j = 0; j < Width; j++)
        {
            ColumnNumbers[j] = Instantiate(prefab_top, Vector3.zero, Quaternion.identity).GetComponent<TextSelector>();
            // Sits TextSpacingY above the top row, one unit forward in z.
            ColumnNumbers[j].transform.localPosition = GetCell(j, this.Height - 1).transform.localPosition + Vector3.up * this.TextSpacingY + Vector3.forward;
            ColumnNumbers[j].transform.name = "Text Selector Top " + j;
            ColumnNumbers[j].transform.SetParent(holder);

        }

        // The holder was built at the origin; parenting it and zeroing its local position carries
        // all guides, computed in cell-local space, to the grid.
        holder.SetParent(transform);
        holder.localPosition = Vector3.zero;
    }

    void ClearAllBlockEvents()
    {
        for (int i = 0; i < Height; i++)
        {
            for (int j = 0; j < Width; j++)
            {
                // Count cells keep their events so RefreshRadials can activate them without losing
                // their state.
                if (GetCell(j, i).Type != Sweeper.Types.Count)
                {
                    GetCell(j, i).ClearEvent();
                }
            }
        }
    }

    //Resfresh prefix is for blocks generation functions; payi generation edende istifade edilmek their yaziriq;
    public void RefreshGuides()
    {
        // Each column guide counts, from row 0 upward over the whole column, the cells matching
        // its TextColor type; a column holding Red cells at rows 1 and 3 shows 2 for a Red guide.
        for (int i = 0; i < Width; i++)
            ColumnNumbers[i].SetCount(this.CountOnLineUntil(ColumnNumbers[i].TextColor, Sweeper.Directions.Up, false, new Sweeper.Coord(i, 0)));


        // Row guides do the same from column 0 rightward across the full row.
        for (int j = 0; j < Height; j++)
            RowNumbers[j].SetCount(this.CountOnLineUntil(RowNumbers[j].TextColor, Sweeper.Directions.Right, false, new Sweeper.Coord(0, j)));

    }

    /// <summary>
    /// Counts the up to 8 neighbours of type type, leaving out Start and End cells and positions
    /// off the board; a corner cell checks only 3 positions, an edge cell 5.
    /// </summary>
    public int CountAround(Sweeper.Types type, GridCell selector)
    {
        int count = 0;
        int x = selector.GridIndex.X;
        int y = selector.GridIndex.Y;

        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                if (j == 0 && i == 0)
                {
                    continue;
                }
                if ((x + j) >= 0 && (x + j) < Width && (y + i) >= 0 && (y + i) < Height && 
                    GetCell(x + j, y + i).Type == type && !GetCell(x + j, y + i).IsEnd && !GetCell(x + j, y + i).IsStart)
                {
                    count++;
                }
            }
        }

        return count;
    }

    /// <param name="partialCount">
    /// count from selector to the end of line in the given direction, 
    /// or count from <paramref name="from"/> of given direction until it hits a selector?
    /// </param>
    public int CountOnLineUntil(Sweeper.Types type, Sweeper.Directions direction, bool partialCount, Sweeper.Coord from)
    {
        int result = 0;
        int x = from.X;
        int y = from.Y;

        switch (direction)
        {
            case Sweeper.Directions.Up:
                for (int i = y; (i < Height); i++)
                {
                    if (partialCount && GetCell(x, i).Type == Sweeper.Types.Count && 
                        GetCell(x, i).GetComponentInChildren<BlockCount>().CountType == BlockCount.CountTypes.Line)
                    {
                        break;
                    }

                    if (GetCell(x, i).Type == type && !GetCell(x, i).IsEnd && !GetCell(x, i).IsStart)
                    {
                        result++;
                    }
                }
                break;
            
            case Sweeper.Directions.Down:
                for (int j = y; (j >= 0); j--)
                {
                    if (partialCount && GetCell(x, j).Type == Sweeper.Types.Count &&
                        GetCell(x, j).GetComponentInChildren<BlockCount>().CountType == BlockCount.CountTypes.Line)
                    {
                        break;
                    }

                    if (GetCell(x, j).Type == type && !GetCell(x, j).IsEnd && !GetCell(x, j).IsStart)
                    {
                        result++;
                    }
                }
                break;
            
            case Sweeper.Directions.Left:
                for (int column = x; (column >= 0); column--)
                {
                    if (partialCount && GetCell(column, y).Type == Sweeper.Types.Count &&
                        GetCell(column, y).GetComponentInChildren<BlockCount>().CountType == BlockCount.CountTypes.Line)
                    {
                        break;
                    }

                    if (GetCell(column, y).Type == type && !GetCell(column, y).IsEnd && !GetCell(column, y).IsStart)
                    {
                        result++;
                    }
                }
                break;
            
            case Sweeper.Directions.Right:
                for (int k = x; k < Width; k++)
                {
                    if (partialCount && GetCell(k, y).Type == Sweeper.Types.Count &&
                        GetCell(k, y).GetComponentInChildren<BlockCount>().CountType == BlockCount.CountTypes.Line)
                    {
                        break;
                    }

                    if (GetCell(k, y).Type == type && !GetCell(k, y).IsEnd && !GetCell(k, y).IsStart)
                    {
                        result++;
                    }
                }
                break;
            
            // Directions other than the four axes count nothing and return 0.
            default: break;
        }

        return result;
    }

    //Sets all selector's count to 0
    public void ResetGuides()
    {
        // Zeroes the guides without touching cells, for example before an animation counts them up
        // again.
        for (int i = 0; i < Width; i++)
            ColumnNumbers[i].SetCount(0);

        for (int j = 0; j < Height; j++)
            RowNumbers[j].SetCount(0);
    }

    public void ToggleAllCovers(bool active, bool animated)
    {
        // Returns early with a log if no holder exists yet, for example before GenerateEmptyGrid.
        Transform holder = transform.Find("Block Holder");

        if (holder == null)
        {
            Debug.Log("There is no Block Holder");
            return;
        }


        foreach (Transform item in holder)
        {
            GridCell component = item.GetComponent<GridCell>();


            // Cells where the player died keep their current cover state.
            if (m_DeathPoints != null && m_DeathPoints.Contains(component.OriginGridIndex))
            {
                continue;
            }


            // Cells already in the requested state are skipped, so an animated call only animates
            // the ones that change.
            if (component.IsCovered == active)
            {
                continue;
            }


            // End, Start and Count cells are never covered: whatever is requested, any of them
            // that is still covered gets uncovered without animation.
            if (component.Type == Sweeper.Types.End    || 
                component.Type == Sweeper.Types.Start  ||
                component.Type == Sweeper.Types.Count
               )
            {
                component.ToggleCover(false);
            }
            else if (animated)
            {
                component.ToggleCoverAnimated(active);
            }
            else
            {
                component.ToggleCover(active);
            }
        }
    }

    //Finds the start Block in the grid
    void GetStartBlock()
    {
        // Scans column by column and stops at the first match, so with several Start cells the one
        // with the lowest x, then lowest y, wins.
        m_StartBlock = null;
        for (int j = 0; j < Width && m_StartBlock == null; j++)
        {
            for (int k = 0; k < Height && m_StartBlock == null; k++)
            {
                if (GetCell(j, k).Type == Sweeper.Types.Start)
                {
                    m_StartBlock = new Sweeper.Coord(j, k);
                }
            }
        }
    }


    void InstantiatePlayer()
    {
        if (PlayerObject == null)
        {
            // Spawned 100 units up, off the board, until InitializeGame's delayed step parents it
            // to the start cell.
            PlayerObject = Instantiate(GlobalPrefabs.Prefabs["Player"], Vector3.up * 100f, Quaternion.identity);
        }

        // Runs on every call, including when the player is reused, so its animation events point
        // at this grid.
        PlayerObject.GetComponent<CharacterAnimation>().AssignAnimationEvents(PlayerObject.GetComponent<Player>(), this);
    }

    //Input resolution
    public Sweeper.Coord WorldToGrid(Vector3 worldPos)
    {
        // Inverse of GridToWorld with rounding: with Width 4, SpacingX 2 and the grid at the
        // origin, world x = -3 gives -1.5 + 1.5 = 0. No clamping is done, so points off the board
        // yield out-of-range coordinates, for which GetCell returns null.
        return new Sweeper.Coord(
                    Mathf.RoundToInt((worldPos.x - transform.position.x) / SpacingX + ((Width - 1) / 2f)),
                    Mathf.RoundToInt((worldPos.y - transform.position.y) / SpacingY - 0.5f + (Height / 2f))
               );
    }

    //Grid koordinatlarinin world pozisiyasina cevrilmesi [e.g. player]
    public Vector3 GridToWorld(Sweeper.Coord coord)
    {

        // Uses the same centring as GenerateEmptyGrid, since (1 - Width) / 2 equals -Width / 2 +
        // 0.5. Width 4, SpacingX 2: X = 3 gives (3 - 1.5) × 2 = 3. Z is always 0 and the grid's
        // rotation and scale are ignored.
        return new Vector3(
                (coord.X + (1 - Width) / 2f)  * SpacingX + transform.position.x,
                (coord.Y + (1 - Height) / 2f) * SpacingY + transform.position.y,
                0f
               );

    }

    //Clears the adjacent blocks
    public void ClearAdjacentList()
    {
        if (m_AdjacentBlocks == null)
        {
            m_AdjacentBlocks = new List<GridCell>();
        }
        else
        {
            foreach (var item in m_AdjacentBlocks)
            {
                // Each highlighted cell's highlight is turned off before the list is emptied, so
                // no highlight is left behind.
                item.GetComponentInChildren<SelectableBlockAnimation>().TurnOff();
            }


            m_AdjacentBlocks.Clear();
        }
    }

    //Sets the selectable Blocks adjacent to the given position
    public void SetAdjacentBlocks(Sweeper.Coord pos)
    {
        if (m_GameOver == true) return;

        // Clearing first removes the previous move's highlights, even if no new cell qualifies.
        ClearAdjacentList();

        // Only the four orthogonal neighbours are candidates; diagonal moves are never offered.
        Sweeper.Coord[] offsets = new Sweeper.Coord[]
        {
                new Sweeper.Coord(0, 1),
                new Sweeper.Coord(0, -1),
                new Sweeper.Coord(1, 0),
                new Sweeper.Coord(-1, 0)
        };

        for (int i = 0; i < offsets.Length; i++)
        {
            var cell = GetCell((pos + offsets[i]).X, (pos + offsets[i]).Y);

            // GetCell returns null off the board, which the Unity bool test rejects; cells already
            // passed and Count cells are never offered.
            if (cell && cell.PlayerPassed == false && cell.Type != Sweeper.Types.Count)
            {
                m_AdjacentBlocks.Add(cell);
            }
        }

        foreach (var cell in m_AdjacentBlocks)
        {
            // Needs the cell prefab to keep a "Sprite/Selectable" child carrying
            // SelectableBlockAnimation.
            cell.transform.Find("Sprite").Find("Selectable").GetComponent<SelectableBlockAnimation>().TurnOn();
        }
    }

    //Set the Player to a Block
    private void SetPlayerToBlock(Vector3 worldPos)
    {

        // Casts a ray from the camera through the screen point of worldPos, so the cell is found
        // by its collider, not by grid maths.
        RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(worldPos)));
    

        // Picks the first hit that has a GridCell; there must be a cell collider under that point,
        // because the result is used without a null check.
        var cell = Array.Find(Array.ConvertAll(hits, delegate (RaycastHit hit)
        {
            GridCell component = hit.transform.GetComponent<GridCell>();
            return component ? component : null;
        }), (GridCell hitCell) => hitCell != null);

        
        PlayerObject.transform.SetParent(cell.transform);
        // Same offset InitializeGame uses, one unit along negative local z.
        PlayerObject.transform.localPosition = -Vector3.forward;


        
        // Only plain (Blue), Start or already-passed cells offer new moves here. Other special cells are
        // left to their own block logic.
        if (cell.Type == Sweeper.Types.Blue || cell.Type == Sweeper.Types.Start || cell.PlayerPassed == true)
        {
            // WorldToGrid of the cell's current position gives its present grid coordinate, which
            // can differ from OriginGridIndex once cells have moved.
            if(!BlockAdjList)
                SetAdjacentBlocks(WorldToGrid(cell.transform.position));
        }

        // Only the first landing on a cell raises EvtSpecial and activates the block; later visits
        // just reposition the player.
        if (cell.PlayerPassed == false)
        {
            if (cell.IsSpecial() && cell.Type != Sweeper.Types.Start && EvtSpecial != null)
            {
                EvtSpecial();
            }
            
            cell.ActivateBlock();
            
            

        }
        
    }

    public void PlayerOnNewBlock()
    {
        // Resolves the cell from wherever the player object is after its animation, through the
        // raycast in SetPlayerToBlock.
        SetPlayerToBlock(PlayerObject.transform.position);
    }

    public GridCell GetCell(int x, int y)
    {
        // Out-of-range coordinates return null, which the neighbour scans in SetAdjacentBlocks
        // depend on; GetCell(-1, 0) is null.
        if (0 > x || x > Width - 1 || 0 > y || y > Height - 1)
            return null;
        return m_Cells[x, y];
    }


    public void SetCell(int x, int y, GridCell cell)
    {  
        // Out-of-range writes are ignored without error.
        if (0 > x || x > Width - 1 || 0 > y || y > Height - 1)
            return;

        m_Cells[x, y] = cell;
    }


    //List to Array
    void FillCells()
    {
        m_Cells = new GridCell[Width, Height];

        // Takes the holder's children in sibling order; there must be at least Width × Height of
        // them.
        var components = transform.Find("Block Holder").Cast<Transform>().ToArray();

        if (IsTutorialStatic == true)
            Board = new GridGeneration.Cell[Width, Height];

        for (int i = 0; i < Width * Height; i++)
        {
            GridCell cell = components[i].GetComponent<GridCell>(); 


            // Child i goes to x = i % Width, y = i / Width, the order GenerateEmptyGrid creates
            // them in; with Width 3, child 4 lands at (1, 1).
            m_Cells[i % Width, i / Width] = cell;

            if (IsTutorialStatic == true)
            {
                // Board is rebuilt from the scene's cells only for static tutorials, copying type,
                // position and direction so ApplyBlocks can recreate the same layout.
                Board[i % Width, i / Width] = new GridGeneration.Cell(cell.Type, new Vector2(i % Width, i / Width));
                Board[i % Width, i / Width].Direction = cell.Direction;
            }

        }
    }


    public GridCell[] GetAllCellsOfType(Sweeper.Types type)
    {
        // Collected column by column, so the result is ordered by x, then by y.
        var fetched_blocks = new List<GridCell>();

        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                if (GetCell(x, y).Type == type)
                {
                    fetched_blocks.Add(GetCell(x, y));
                }
            }
        }


        return fetched_blocks.ToArray();
    }

    /// <summary>
    /// Returns neighbours ordered by x then y, leaving out positions off the board: 3 for a corner,
    /// 5 for an edge cell, 8 inside.
    /// </summary>
    public GridCell[] GetSurroundingCells(int x, int y)
    {
        var fetched_blocks = new List<GridCell>();

        for (int i = -1; i <= 1; i++)
        {
            if (i + x < 0 || i + x >= Width) continue;

            for (int j = -1; j <= 1; j++)
            {
                if (j + y < 0 || j + y >= Height) continue;
                if (i == 0 && j == 0) continue;

                fetched_blocks.Add(GetCell(i + x, j + y));
            }
        }

      

        return fetched_blocks.ToArray();
    }


    public void ApplyBlocks(bool fromEditor)
    {
        // Rebuilt on every call so Count cells from an earlier layout are not kept.
        m_Radials = new List<GridCell>();

        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                var cell = GetCell(x, y);
                // Replaces the cell's block with the type from Board; fromEditor is passed on to
                // ReplaceBlock.
                cell.ReplaceBlock(this.Board[x, y].Type, fromEditor);

                cell.Direction = this.Board[x, y].Direction; //Put Swipable & One-way specs

                // Throw cells always get a step count of 2 here, whatever Board holds.
                if (cell.Type == Sweeper.Types.Throw)
                {
                    cell.NumOfSteps = 2;

                }
                else if (cell.Type == Sweeper.Types.Count)
                {
                    m_Radials.Add(cell);
                }
                else if (cell.Type == Sweeper.Types.Portal)
                {
                    // Entrances get their target coordinate from Board and IsEntry set; exits only
                    // get their type, and RandomCovers and ToggleCellParticlesAndAnimations tell
                    // them apart by IsEntry.
                    if (Board[x, y].IsEntry)
                    {
                        cell.GetComponentInChildren<BlockPortal>().CellType = BlockPortal.Type.Entrance;
                        cell.GetComponentInChildren<BlockPortal>().TargetPosition = Board[x, y].Target;
                        cell.IsEntry = true;
                    }
                    else
                    {
                        cell.GetComponentInChildren<BlockPortal>().CellType = BlockPortal.Type.Exit;
                    }
                }
                else if (cell.Type == Sweeper.Types.Start)
                {
                    // IsStart and IsEnd keep these cells out of every count and always uncovered.
                    cell.IsStart = true;
                }
                else if (cell.Type == Sweeper.Types.End)
                {
                    cell.IsEnd = true;
                }

                // Runs after the type-specific flags, so ApplyVariables sees them set.
                cell.ApplyVariables();
            }
        }
    }




    public int GetLives()
    {
        return m_Lives;
    }

    public void Win()
    {
        // A static tutorial that is not the last one moves on to the next after a second, dropping
        // the death and special handlers so they cannot fire during the change.
        if (IsTutorialStatic && !LastTutorial)
        {
            EvtDie = null;
            EvtSpecial = null;
            GameManager.instance.CallDelayed(NextTutorial, 1f);
        }
        else
        {
            if (GameManager.instance.FlagTutorial)
            {
                GameManager.instance.CurrentProgression.EnableFlag = true;
            }

            // Every other win runs the win screen sequence, first enabling the progression flag
            // when GameManager's FlagTutorial is set.
            StartCoroutine(CallWinScreen());
        }

    }

    public void Lose()
    {
        // Set first, so SetAdjacentBlocks refuses to offer moves while the death plays out.
        m_GameOver = true;
        
        if (EvtDie != null)
        {
            EvtDie();
        }

        

        PlayerObject.GetComponent<CharacterAnimation>().OnDeath();
        // The player must be parented under a cell here; its OriginGridIndex is stored so the spot
        // can be found again after RestartGrid reorders the cells.
        AddDeathPoint(PlayerObject.GetComponentInParent<GridCell>().OriginGridIndex);

        // Static tutorials cost no life; if TryTutorialCall(true) returns false, the board
        // restarts once the death animation's DeadTime has passed.
        if (IsTutorialStatic == true)
        {
            if (GameManager.instance.TryTutorialCall(true) == false)
            {
               GameManager.instance.CallDelayed(RestartGrid, PlayerObject.GetComponent<CharacterAnimation>().DeadTime);
            }

            return;
        }

        // With 3 lives, the third death brings m_Lives to 0 and shows the lose screen instead of
        // restarting.
        m_Lives--;

        if (m_Lives == 0) 
        {
            StartCoroutine(CallLoseScreen());
        }
        else
        {
            // A tutorial call that returns true takes over, and no restart is scheduled here.
            if (GameManager.instance.TryTutorialCall(false) == false)
            {
                GameManager.instance.CallDelayed(this.RestartGrid, PlayerObject.GetComponent<CharacterAnimation>().DeadTime);
            }
        }
    }


    public void RestartGrid()
    {
        // Cells may have moved during play, so each one is placed back at its OriginGridIndex in a
        // new array instead of being read by its current slot.
        GridCell[,] gridCopy = new GridCell[Width, Height];


        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                Sweeper.Coord gridIndex = GetCell(i, j).OriginGridIndex;
                gridCopy[gridIndex.X, gridIndex.Y] = GetCell(i, j);
            }
        }


        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                // GridIndex is reset to a clone of the origin, and passed state is cleared so
                // every cell can be visited again.
                gridCopy[i, j].GridIndex = gridCopy[i, j].OriginGridIndex.Clone();
                gridCopy[i, j].PlayerPassed = false;

                // Every cell moves concurrently from where it is to its original world spot,
                // taking DropDuration.
                StartCoroutine(Anim_MoveCell(gridCopy[i, j], gridCopy[i, j].transform.position, GridToWorld(gridCopy[i, j].GridIndex)));
            }
        }


        Action deleteOldAndPlaceNewOnes = delegate
        { 
            // A level left meanwhile has destroyed this grid; the next level's hero is left alone.
            if (this == null) return;
            // The reordered array replaces the old one only after the move animations, so GetCell
            // keeps returning the old layout until then.
            m_Cells = gridCopy;


            // The old body stays on its death cell with its Player and CharacterAnimation
            // disabled; clearing PlayerObject makes InstantiatePlayer spawn a new player.
            PlayerObject.transform.localPosition = Vector3.back * 0.2f;
            PlayerObject.GetComponent<Player>().enabled = false;
            PlayerObject.GetComponent<CharacterAnimation>().enabled = false;
            PlayerObject = null;
            InstantiatePlayer();
            InitializeGame();


            // Runs after InitializeGame and uses origin coordinates, which now match array slots,
            // so death cells are marked passed and never offered or reactivated.
            for (int i = 0; i < m_DeathPoints.Count; i++)
            {
                GetCell(m_DeathPoints[i].X, m_DeathPoints[i].Y).PlayerPassed = true;
            }

            // Covers animate back on; ToggleAllCovers leaves death cells alone.
            ToggleAllCovers(true, true);
            ToggleCellParticlesAndAnimations(true);
            // Called directly instead of through Evt_GridReady, so the new player drops in without
            // another board animation.
            ReleasePlayer();
        };


        // The delay equals DropDuration, the length of every Anim_MoveCell started above, so the
        // cells have arrived before the rebuild.
        GameManager.instance.CallDelayed(deleteOldAndPlaceNewOnes, DropDuration);
    }

    void NextTutorial()
    {
        // The scene's next tutorial loads once the grid has slid out of view; MoveOutLeft stops
        // every other coroutine on this grid first.
        EvtOutOfScreen_Set(delegate { FindObjectOfType<SceneLevel>().NextTutorial(); }); 
        MoveOutLeft();
    }

    IEnumerator CallWinScreen()
    {
        // Timeline: the end effect starts after 0.3 s, the board starts moving out 3 s later, the
        // upper bar hides 0.3 s after that and the menu shows 0.1 s later, while the 1 s slide is
        // still running.
        yield return new WaitForSeconds(0.3f);

        PlayerObject.GetComponent<CharacterAnimation>().EndGameEffect();

        yield return new WaitForSeconds(3f);

        MoveOutUp();

        yield return new WaitForSeconds(0.3f);

        UpperBar.Instance.HideButtons();

        yield return new WaitForSeconds(0.1f);

        EndLevelMenu.Instance.Show(EndLevelMenu.EndLevelTypes.Next);

        
        // Reports the remaining lives to GameManager, then unlocks the next level.
        GameManager.instance.Won(m_Lives);
        if (IsTutorialStatic == false || LastTutorial == true)
            GameManager.instance.UnlockNextLevel();
    }

    IEnumerator CallLoseScreen()
    {
        // Waits 2.5 s for the death to play, moves the board out, raises the score screen handlers
        // after 0.3 s, then after another second shows the Retry menu.
        yield return new WaitForSeconds(2.5f);

        MoveOutUp();

        yield return new WaitForSeconds(0.3f);

        if (EvtScoreScreen != null)
        {
            EvtScoreScreen();
        }


        yield return new WaitForSeconds(1f);

        EndLevelMenu.Instance.Show(EndLevelMenu.EndLevelTypes.Retry);

        // Static tutorials do not report a loss to GameManager.
        if (!IsTutorialStatic)
            GameManager.instance.Lost();
    }




    private void ShowDeathPoints()
    {
        // Old skulls are removed first so repeated calls do not stack them.
        ClearDeathObjects();

        for (int i = 0; i < m_DeathPoints.Count; i++)
        {
            Sweeper.Coord coord = m_DeathPoints[i];

            // Each death cell is uncovered, marked passed, given a "Flag Death" skull 0.9 units
            // along negative local z, and has its flag turned off.
            GetCell(coord.X, coord.Y).ToggleCover(false);
            GetCell(coord.X, coord.Y).PlayerPassed = true;

            GameObject item = Instantiate(GlobalPrefabs.Prefabs["Flag Death"]);
            item.name = "Player Skull";
            item.transform.SetParent(GetCell(coord.X, coord.Y).transform);
            item.transform.localPosition = -Vector3.forward * 0.9f;
            GetCell(coord.X, coord.Y).SetFlag(false);

            m_DeathObjects.Add(item);
        }
    }

    private void AddDeathPoint(Sweeper.Coord point)
    {
        // No duplicate check; the list grows by one per death.
        m_DeathPoints.Add(point);
    }

    public void ClearDeathObjects()
    {
        // The first call only creates the list; later calls destroy the skulls from the end
        // backward while removing them.
        if (m_DeathObjects == null)
        {
            m_DeathObjects = new List<GameObject>();
            return;
        }

        for (int i = m_DeathObjects.Count - 1; i >= 0; i--)
        {
            GameObject item = m_DeathObjects[i];
            m_DeathObjects.RemoveAt(i);
            Destroy(item);
        }
    }



    //Animations
    IEnumerator Anim_NewGrid(bool callReady)
    {

        float cellDuration = 1f;
        // Batches the drop so the whole board takes about cellDuration seconds: DropWait 0.1 on a
        // 5×6 board gives ceil(3.0) = 3 cells per batch, and 30 cells make 10 batches of 0.1 s.
        int cellsPerDrop = Mathf.CeilToInt((DropWait * Width * Height) / cellDuration);

        float hintDuration = 0.5f;
        // Same idea for the guides: HintWait 0.05 and Width 5 give ceil(0.5) = 1, so one wait
        // follows every column guide after the first.
        int colHintsPerWait = Mathf.CeilToInt((HintWait * Width) / hintDuration);
        int rowHintsPerWait = Mathf.CeilToInt((HintWait * Height) / hintDuration);



        // Everything starts pushed out, cells and column guides up by offset and row guides left,
        // so each piece can move back to its slot.
        for (int i = 0; i < Width; i++)
        {
            ColumnNumbers[i].transform.Translate(Vector3.up * offset);

            for (int j = 0; j < Height; j++)
            {
                if (i == 0)
                {
                    RowNumbers[j].transform.Translate(Vector3.left * offset);
                }

                GetCell(i, j).transform.Translate(Vector3.up * offset);
            }
        }

        int n = 0;

        int left = 0;
        int right = Width - 1;
        int top = Height - 1;
        int bottom = 0;


        // Walks the board in a spiral from the outside in: left column top to bottom, bottom row
        // left to right, right column bottom to top, top row right to left, then narrows the
        // bounds. On 3×3 this gives (0,2), (0,1), (0,0), (1,0), (2,0), (2,1), (2,2), (1,2), (1,1).
        while(true)
        {

            if(top >= bottom)
            {
                for (int i = top; i >= bottom; i--)
                {
                    // LeanTween moves the cell to its grid slot with an overshoot ease; the tween
                    // runs on its own while the loop continues.
                    LeanTween.move( GetCell(left, i).gameObject, GridToWorld(new Sweeper.Coord(left, i)) , DropDuration).setEaseOutBack();
                    n++;
                    if (n > 0 && n % cellsPerDrop == 0)
                    {
                        yield return new WaitForSeconds(DropWait);
                        n = 0;
                    }
                }
                left++;
            }

            // Stops as soon as the bounds cross, which happens right after the last ring is
            // started.
            if (top < bottom || top < 0 || bottom > Height - 1 || left > right || right < 0 || left > Width - 1) break;

            if(left <= right)
            {
                for (int i = left; i <= right; i++)
                {
                    LeanTween.move(GetCell(i, bottom).gameObject, GridToWorld(new Sweeper.Coord(i, bottom)), DropDuration).setEaseOutBack();
                    n++;
                    if (n > 0 && n % cellsPerDrop == 0)
                    {
                        yield return new WaitForSeconds(DropWait);
                        n = 0;
                    }
                }
                bottom++;
            }

            if (top < bottom || top < 0 || bottom > Height - 1 || left > right || right < 0 || left > Width - 1) break;

            if (top >= bottom)
            {
                for (int i = bottom; i <= top; i++)
                {
                    LeanTween.move(GetCell(right, i).gameObject, GridToWorld(new Sweeper.Coord(right, i)), DropDuration).setEaseOutBack();
                    n++;
                    if (n > 0 && n % cellsPerDrop == 0)
                    {
                        yield return new WaitForSeconds(DropWait);
                        n = 0;
                    }
                }
                right--;
            }

            if (top < bottom || top < 0 || bottom > Height - 1 || left > right || right < 0 || left > Width - 1) break;

            if(left <= right)
            {
                for (int i = right; i >= left; i--)
                {
                    LeanTween.move(GetCell(i, top).gameObject, GridToWorld(new Sweeper.Coord(i, top)), DropDuration).setEaseOutBack();
                    n++;
                    if (n > 0 && n % cellsPerDrop == 0)
                    {
                        yield return new WaitForSeconds(DropWait);
                        n = 0;
                    }
                }
                top--;
            }


            if (top < bottom || top < 0 || bottom > Height - 1 || left > right || right < 0 || left > Width - 1) break;
        
        }

        
        // The guides start sliding in once every cell drop has started, not when they finish.
        for (int i = 0; i < Width; i++)
        {
            StartCoroutine(Anim_ShowGuides(ColumnNumbers[i].transform, Sweeper.Directions.Down, i));
            if (i > 0 && i % colHintsPerWait == 0)
            {
                yield return new WaitForSeconds(HintWait);
            }
        }

        for (int i = 0; i < Height; i++)
        {
            StartCoroutine(Anim_ShowGuides(RowNumbers[i].transform, Sweeper.Directions.Right, i));
            if(i > 0 && i % rowHintsPerWait == 0)
            {
                yield return new WaitForSeconds(HintWait);
            }
        }

        yield return new WaitForSeconds(0.5f);

        // Evt_GridReady fires half a second after the last guide starts, and only when the caller
        // asked for it.
        if (Evt_GridReady != null)
        {
            if (callReady)
            {
                Evt_GridReady();
            }
        }


    }

    /// <summary>
    /// Moves one cell from its current position to its grid slot with a bounce ease; elapsed is
    /// clamped, so the final frame evaluates the ease at its end.
    /// </summary>
    IEnumerator Anim_DropCell(int i, int j)
    {
        float elapsed = 0f;
        float duration = DropDuration;


        Vector3 from = GetCell(i, j).transform.position;
        Vector3 to = GridToWorld(new Sweeper.Coord(i, j));

        while (elapsed < duration)
        {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);

            float percent = Sweeper.ease_out_bounce(elapsed, 0f, 1f, duration);

            GetCell(i, j).transform.position = Vector3.Lerp(from, to, percent);

            yield return null;
        }

    }

    IEnumerator Anim_ShowGuides(Transform t, Sweeper.Directions d, int index)
    {
        float elapsed = 0f;
        float duration = this.HintDuration;

        Vector3 from = t.position;

        // The target matches InstantiateGuides' layout, but in world space through GridToWorld, so
        // it still holds after the grid has moved.
        Vector3 to = Vector3.zero;

        if (d == Sweeper.Directions.Down)
        {
            to = GridToWorld(new Sweeper.Coord(index, Height - 1)) + Vector3.up * TextSpacingY + Vector3.forward;
        }
        else if (d == Sweeper.Directions.Right)
        {
            to = GridToWorld(new Sweeper.Coord(0, index)) - Vector3.right * TextSpacingX + Vector3.forward * index;
        }

        while (elapsed < duration)
        {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);

            // An ease_out_back overshoot of 1.70158 with LerpUnclamped lets the guide pass its
            // target slightly before settling.
            float percent = Sweeper.ease_out_back(elapsed, 0f, 1f, duration, 1.70158f);

            t.position = Vector3.LerpUnclamped(from, to, percent);

            yield return null;
        }

        // Snaps to the exact target in case the ease did not finish exactly on it.
        t.position = to;

    }

    public void MoveOutUp()
    {
        StartCoroutine(Anim_GridOutUp());
    }
    IEnumerator Anim_GridOutUp()
    {
        float elapsed = 0f;
        float duration = 1f;


        Vector3 from = transform.position;
        // Slides the whole grid up 0.85 × offset, 34 units with offset 40, over one second, then
        // raises EvtOutOfScreen.
        Vector3 to = from + Vector3.up * offset * 0.85f;

        while (elapsed < duration)
        {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);

            float percent = Sweeper.ease_out_expo(elapsed, 0f, 1f, duration);

            transform.position = Vector3.LerpUnclamped(from, to, percent);

            yield return null;
        }

        if (EvtOutOfScreen != null)
        {
            EvtOutOfScreen();
        }

    }

    public void MoveOutLeft()
    {
        // Stops every coroutine on this grid, including pending drops or screen sequences, before
        // sliding out.
        StopAllCoroutines();

        StartCoroutine(Anim_GridOutLeft());
    }
    IEnumerator Anim_GridOutLeft()
    {
        float elapsed = 0f;
        float duration = 1f;

        Vector3 from = transform.position;
        // Left exits travel 0.7 × offset, 28 units with offset 40.
        Vector3 to = from + Vector3.left * offset * 0.7f;

        while (elapsed < duration)
        {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);

            float percent = Sweeper.ease_out_expo(elapsed, 0f, 1f, duration);

            transform.position = Vector3.LerpUnclamped(from, to, percent);

            yield return null;
        }

        if (EvtOutOfScreen != null)
        {
            EvtOutOfScreen();
        }

    }

    public void MoveOutRight()
    {
        StartCoroutine(Anim_GridOutRight());
    }

    IEnumerator Anim_GridOutRight()
    {
        float elapsed = 0f;
        float duration = 1f;


        Vector3 from = transform.position;
        // Same as the up exit but to the right, 34 units with offset 40.
        Vector3 to = from + Vector3.right * offset * 0.85f;

        while (elapsed < duration)
        {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);

            float percent = Sweeper.ease_out_expo(elapsed, 0f, 1f, duration);

            transform.position = Vector3.LerpUnclamped(from, to, percent);

            yield return null;
        }

        
        if (EvtOutOfScreen != null)
        {
            EvtOutOfScreen();
        }
    }

    public void MoveInFromRight(float delay, bool callReady)
    {
        StartCoroutine(Anim_GridInFromRight(delay, callReady));
    }
    IEnumerator Anim_GridInFromRight(float delay, bool callReady)
    {
        // Jumps 20 units right at once, waits delay, then slides back the same 20 units, ending
        // where it started.
        transform.Translate(Vector3.right * 20f);
        yield return new WaitForSeconds(delay);
    
        float elapsed = 0f;
        float duration = 1f;


        Vector3 from = transform.position;
        Vector3 to = from + Vector3.left * 20f;

        while (elapsed < duration)
        {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);

            float percent = Sweeper.ease_out_expo(elapsed, 0f, 1f, duration);

            transform.position = Vector3.LerpUnclamped(from, to, percent);

            yield return null;
        }

        // Like Anim_NewGrid, it fires the ready event only when callReady is true.
        if (Evt_GridReady != null)
        {
            if (callReady)
            {
                Evt_GridReady();
            }
        }

    }

    public IEnumerator Anim_Tutorial(bool callReady = false, bool shake = false)
    {
        //disable nums
        for (int x = 0; x < Width; x++)
        {
            ColumnNumbers[x].transform.Translate(Vector3.up * offset);

            for (int y = 0; y < Height; y++)
            {
                if (x == 0)
                {
                    RowNumbers[y].transform.Translate(Vector3.left * offset);
                }

                GetCell(x, y).transform.Translate(Vector3.up * offset);
            }
        }

        // Each guide starts HintWait after the previous one instead of in batches.
        for (int i = 0; i < Width; i++)
        {
            StartCoroutine(Anim_ShowGuides(ColumnNumbers[i].transform, Sweeper.Directions.Down, i));
            yield return new WaitForSeconds(HintWait);
        }

        for (int i = 0; i < Height; i++)
        {
            StartCoroutine(Anim_ShowGuides(RowNumbers[i].transform, Sweeper.Directions.Right, i));
            yield return new WaitForSeconds(HintWait);
        }

        yield return new WaitForSeconds(1f);


        int[] cols = new int[Width];
        int[] rows = new int[Height];
        // Cells drop one at a time, from the top row down and left to right, and each move is
        // awaited in full through the nested enumerator.
        for (int j = Height - 1; j >= 0; j--)
        {
            for (int i = 0; i < Width; i++)
            {
                Vector3 from = GetCell(i, j).transform.position;
                Vector3 to = GridToWorld(new Sweeper.Coord(i, j));
                yield return Anim_MoveCell(GetCell(i, j), from, to);

                // Each Red cell is raised to sprite layer 10, optionally shaken for half a second,
                // pulsed to 1.2× and back, and returned to layer 0 when the shrink finishes.
                if (GetCell(i, j).Type == Sweeper.Types.Red)
                {
                    rows[j]++;
                    cols[i]++;
                    yield return new WaitForSeconds(0.12f);

                    GetCell(i, j).SetSpriteLayer(10);

                    if (shake == true)
                    {
                        GetCell(i, j).Feedback("shake");

                        yield return new WaitForSeconds(0.5f);

                        GetCell(i, j).Feedback("reset");
                    }


                    Action shrinkBack = delegate {
                        Action onComplete = delegate { GetCell(i, j).SetSpriteLayer(0); };
                        LeanTween.scale(GetCell(i, j).gameObject, Vector3.one, 0.2f).setEaseInSine().setOnComplete(onComplete); 
                    };
                    LeanTween.scale(GetCell(i, j).gameObject, Vector3.one * 1.2f, 0.2f).setEaseOutBack().setOnComplete(shrinkBack);
                    



                    // The row and column guides grow, count up by one and shrink, so the player
                    // sees each Red cell add to its line's number.
                    Action setIncrementAndShrink1 = () => { RowNumbers[j].IncreaseCount(); RowNumbers[j].AnimShrink(); };
                    RowNumbers[j].AnimEnlarge(setIncrementAndShrink1);


                    Action setIncrementAndShrink2 = () => { ColumnNumbers[i].IncreaseCount(); ColumnNumbers[i].AnimShrink(); };
                    ColumnNumbers[i].AnimEnlarge(setIncrementAndShrink2);
                    // Each neighbouring Count cell gets an arrow from this Red cell and counts it.
                    ActivateRadialsAround(i, j);

                    yield return new WaitForSeconds(0.45f);
                }
            }
        }

        if (callReady == true && Evt_GridReady != null)
        {
            Evt_GridReady();
        }
    }

    public IEnumerator Anim_Radial(bool callReady = false, bool shake = false)
    {
        List<GridCell> radials = new List<GridCell>();

        for (int i = 0; i < Width; i++)
        {
            ColumnNumbers[i].transform.Translate(Vector3.up * offset);

            for (int j = 0; j < Height; j++)
            {
                if (i == 0)
                {
                    RowNumbers[j].transform.Translate(Vector3.left * offset);
                }

                GetCell(i, j).transform.Translate(Vector3.up * offset);

                // Count cells are collected so they can drop first and all together.
                if (GetCell(i, j).Type == Sweeper.Types.Count)
                {
                    radials.Add(GetCell(i, j));
                }
            }
        }

        for (int i = 0; i < Width; i++)
        {
            StartCoroutine(Anim_ShowGuides(ColumnNumbers[i].transform, Sweeper.Directions.Down, i));

            yield return new WaitForSeconds(HintWait);
        }

        for (int i = 0; i < Height; i++)
        {
            StartCoroutine(Anim_ShowGuides(RowNumbers[i].transform, Sweeper.Directions.Right, i));
            yield return new WaitForSeconds(HintWait);
        }


        foreach (var cell in radials)
        {
            Vector3 from = cell.transform.position;
            Vector3 to = GridToWorld(cell.GridIndex);

            // Started as separate coroutines, so all Count cells move at once; the two waits below
            // cover that move plus one more second.
            StartCoroutine(Anim_MoveCell(cell, from, to));
        }

        yield return new WaitForSeconds(DropDuration);
        yield return new WaitForSeconds(1f);

      

        int[] cols = new int[Width];
        int[] rows = new int[Height];

        for (int j = Height - 1; j >= 0; j--)
        {
            for (int i = 0; i < Width; i++)
            {
                // Count cells are already in place, so the one-at-a-time drop skips them.
                if (radials.Contains(GetCell(i, j)))
                {
                    continue;
                }

                Vector3 from = GetCell(i, j).transform.position;
                Vector3 to = GridToWorld(new Sweeper.Coord(i, j));
                yield return Anim_MoveCell(GetCell(i, j), from, to);

                if (GetCell(i, j).Type == Sweeper.Types.Red)
                {
                    rows[j]++;
                    cols[i]++;
                    yield return new WaitForSeconds(0.12f);

                    //HINT FLASH

                    GetCell(i, j).SetSpriteLayer(10);

                    // Only Red cells next to a Count cell shake and pulse; the rest return to
                    // sprite layer 0 at once.
                    if (shake == true && ContainsRadialsAround(i, j))
                    {
                        GetCell(i, j).Feedback("shake");

                        yield return new WaitForSeconds(0.5f);

                        GetCell(i, j).Feedback("reset");


                        Action shrinkBack = delegate {
                            Action onComplete = delegate { GetCell(i, j).SetSpriteLayer(0); } ;
                            LeanTween.scale(GetCell(i, j).gameObject, Vector3.one, 0.2f).setEaseInSine().setOnComplete(onComplete); 
                        };

                        LeanTween.scale(GetCell(i, j).gameObject, Vector3.one * 1.2f, 0.2f)
                                         .setEaseOutBack().setOnComplete(shrinkBack);


                    }
                    else
                    {
                        GetCell(i, j).SetSpriteLayer(0);
                    }
                }

                // Runs for every non-Count cell, so each Count cell gets an arrow from all its
                // neighbours, but only Red ones raise its number.
                ActivateRadialsAround(i, j);

                if (GetCell(i, j).Type == Sweeper.Types.Red)
                {
                    // Guide counts rise without the enlarge animation used in Anim_Tutorial.
                    RowNumbers[j].IncreaseCount();
                    ColumnNumbers[i].IncreaseCount();
                    yield return new WaitForSeconds(0.45f);
                }


            }
        }

        if (callReady == true && Evt_GridReady != null)
        {
            Evt_GridReady();
        }
    }

    /// <summary>
    /// True if any of the up to 8 neighbours on the board is a Count cell.
    /// </summary>
    bool ContainsRadialsAround(int x, int y)
    {
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                if ((x + i) < 0 || (x + i) >= Width || (y + j) < 0 || (y + j) >= Height || (i == 0 && j == 0))
                {
                    continue;
                }

                if (GetCell(x+i, y+j).Type == Sweeper.Types.Count)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Each Count cell among the up to 8 neighbours on the board gets an arrow from (x, y). If (x,
    /// y) is Red, that Count cell also counts it and plays its "Scale" trigger; a Red cell at (2,2)
    /// with Count cells at (1,1) and (3,2) raises both by one.
    /// </summary>
    void ActivateRadialsAround(int x, int y)
    {
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                if ((x + i) < 0 || (x + i) >= Width || (y + j) < 0 || (y + j) >= Height || (i == 0 && j == 0))
                {
                    continue;
                }

                if (GetCell(x + i, y + j).Type == Sweeper.Types.Count)
                {
                    BlockCount component = GetCell(x + i, y + j).GetComponentInChildren<BlockCount>();

                    component.AddArrowFromCell(x, y);

                    if (GetCell(x, y).Type == Sweeper.Types.Red)
                    {
                        component.IncreaseCountBy1();
                        // Needs the Count cell to keep a "Sprite" child with an Animator that has
                        // a "Scale" trigger.
                        GetCell(x + i, y + j).transform.Find("Sprite").GetComponent<Animator>().SetTrigger("Scale");

                    }
                }
            }
        }

    }

    /// <summary>
    /// Moves a cell over DropDuration with a mild ease_out_back overshoot of 0.5. RestartGrid runs
    /// these concurrently, and the tutorials await them one by one.
    /// </summary>
    IEnumerator Anim_MoveCell(GridCell cell, Vector3 from, Vector3 to)
    {
        float elapsed = 0f;
        float duration = DropDuration;


        while (elapsed < duration)
        {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);

            float percent = Sweeper.ease_out_back(elapsed, 0f, 1f, duration, 0.5f);

            cell.transform.position = Vector3.LerpUnclamped(from, to, percent);

            yield return null;
        }

        // Snaps to the exact end so every cell finishes precisely on its slot.
        cell.transform.position = to;

    }
}
