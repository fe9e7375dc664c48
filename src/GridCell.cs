/*
 * Represents one tile of a grid puzzle board: it holds the tile's coordinates, its type and its
 * flag, cover and passed state, and owns a child Block component that carries the type-specific
 * behaviour. ReplaceBlock swaps that child for a prefab of the new type and resets the block
 * variables, which ApplyVariables later pushes into the concrete block component. ActivateBlock
 * marks the tile as passed, fires Evt_Activated, activates the block and then reveals it; Red
 * tiles wait for a crack animation before they are revealed. Flags, the gray cover and
 * sprite-animator feedback go through SetFlag, the two ToggleCover methods and Feedback, and
 * listeners subscribe through the events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using static Sweeper;

public class GridCell : MonoBehaviour
{
    [ReadOnly] public Types Type;
    [ReadOnly] public bool PlayerPassed;
    [ReadOnly] public Coord GridIndex;
    /// <summary>
    /// Recorded once in Start from GridIndex.Clone(), so it keeps the index the cell started with
    /// even if GridIndex changes later.
    /// </summary>
    [ReadOnly] public Coord OriginGridIndex;
    [ReadOnly] public bool IsStart;
    [ReadOnly] public bool IsEnd;
    [ReadOnly] public bool IsFlagged;
    [ReadOnly] public bool HasActivated;
    [ReadOnly] public bool IsEntry;
    [ReadOnly] public bool IsCovered; //for gray cover

    [Space] public Sprite RegularShadow;
    public Sprite RadialShadow;
    [Space] public GameObject Flag; //flag
    public GameObject CrackObj; //crack
    //block variables
    [Header("Block Variables")] public BlockCount.CountTypes CountType;
    public Directions Direction;
    public int NumOfSteps;

    /// <summary>
    /// The OneTime events are set to null right after they fire, so each subscription runs at most
    /// once; Evt_Activated stays until ClearEvent is called.
    /// </summary>
    public event System.Action OneTimeEvt_MouseDown, Evt_Activated, Evt_FlagOn, Evt_FlagOff, OneTimeEvt_FlagOn, OneTimeEvt_FlagOff;
    public SpriteRenderer Cover {
        get {
            // The child path is looked up on every access, so a missing "Sprite" or "Block Gray"
            // child throws a NullReferenceException here.
            return transform.Find("Sprite").Find("Block Gray").GetComponent<SpriteRenderer>();
        }
    }
    Block Block {
        get {
            // Passing true also finds a Block on an inactive child.
            return GetComponentInChildren<Block>(true);
        }
    }

    void Start() {
        OriginGridIndex = GridIndex.Clone();
    }

    public void ClearEvent() {
        Evt_Activated = null;
    }

    void OnCollisionEnter(Collision collision) {
        print("enter");
    }

    void OnCollisionStay(Collision collision) {
        print("stay");

    }

    public void ReplaceBlock(Types newType, bool fromEditor) {
        Block b = gameObject.GetComponentInChildren<Block>(true);
        // The old block is destroyed immediately rather than at frame end; otherwise the Block
        // lookup in ToggleCover below could still find the old block.
        DestroyImmediate(b.gameObject);

        Type = newType;
        GameObject newBlock = null;
        // Both paths use the prefab name "Block " plus the type name, for example "Block Red"; the
        // editor loads it from Resources and play mode takes it from GlobalPrefabs.
        if (fromEditor == true) {
            newBlock = Instantiate(Resources.Load<GameObject>("Block " + newType));
        } else {
            newBlock = Instantiate(GlobalPrefabs.Prefabs["Block " + newType]);
        }
        newBlock.transform.SetParent(transform.Find("Sprite"));
        newBlock.transform.localScale = Vector3.one;

        // Any change of type resets the cell's block variables to Surrounding, Up and 1 step.
        this.CountType = BlockCount.CountTypes.Surrounding;
        this.Direction = Directions.Up;
        this.NumOfSteps = 1;
        newBlock.GetComponent<Block>().SetVars();

        if (newType == Types.End) {
            newBlock.transform.localPosition = Vector3.up * 0.1f;
        } else {
            newBlock.transform.localPosition = Vector3.zero;
        }

        // Count tiles keep their current cover state; every other type is shown uncovered.
        if (Type != Types.Count) {
            ToggleCover(false);
        }

        // Only Red tiles show the crack object; others hide it, so a tile made Red again has it.
        this.CrackObj.SetActive(Type == Types.Red);

        transform.Find("Sprite").Find("Block Shadow").GetComponent<SpriteRenderer>().sprite = 
            Type == Types.Count ? RadialShadow : RegularShadow;
    }

    public void ActivateBlock() {
        // The flag is cleared before the tile counts as passed, since SetFlag ignores passed tiles.
        this.SetFlag(false);
        this.PlayerPassed = true;

        Block b = transform.GetComponentInChildren<Block>();

        // IsSpecial is true for every type except Red and Blue, so the cast yields a SpecialBlock
        // here.
        if (this.IsSpecial() && (b as SpecialBlock).Particle) {
            //Stop particle system
            (b as SpecialBlock).Particle.Stop();
        }

        if (this.Evt_Activated != null) {
            Evt_Activated();
        }

        // Evt_Activated has already run by this point, so listeners see PlayerPassed set before
        // the block acts.
        b.Activate();
        if (this.Type == Types.Red) {
            GameObject crack = this.CrackObj.transform.Find("Crack").gameObject;
            // The crack appears 20 frames later; the cover is removed only when the animation
            // calls CellCrack, which is set straight away so it is in place before the animation
            // starts.
            GameManager.instance.CallAfterFrames(() => {
                crack.SetActive(true);
                crack.GetComponent<Animator>().SetTrigger("Crack");
            }, 20);
            
            crack.GetComponent<AnimationAnchors>().CellCrack = () => {
                ToggleCover(false);
            };
            
        } else if (this.Type != Types.Start && this.Type != Types.Count) {
            ToggleCoverAnimated(false);
        }
    }

    public void ToggleCoverAnimated(bool active) {
        // Any running fade is stopped first so it can't keep overwriting colours; IsCovered
        // changes at once, before the 0.175 s fade ends.
        StopAllCoroutines();
        StartCoroutine(ChangeAlpha(Cover, active));

        if (this.Type != Types.Count) {
            // The block sprite always fades the opposite way to the cover.
            StartCoroutine(ChangeAlpha(this.Block.GetComponent<SpriteRenderer>(), !active));
        } 

        // SymbolOver fades with the cover and SymbolUnder against it.
        if (this.IsSpecial() && this.Type != Types.End && this.Type != Types.Start && this.Type != Types.Count) {
            StartCoroutine(ChangeAlpha((this.Block as SpecialBlock).SymbolUnder, !active));
            StartCoroutine(ChangeAlpha((this.Block as SpecialBlock).SymbolOver, active));
        }
        IsCovered = active;
    }

    public void ToggleCover(bool active) {
        // Instant version of ToggleCoverAnimated: it sets the final colours directly, with no
        // coroutine.
        Cover.color = !active ? new Color(1, 1, 1, 0) : Color.white;
        if (this.Type != Types.Count) {
            this.Block.GetComponent<SpriteRenderer>().color = !active ? Color.white : new Color(1, 1, 1, 0);
        }

        if (this.IsSpecial() && this.Type != Types.End && this.Type != Types.Start && this.Type != Types.Count) {
            (this.Block as SpecialBlock).SymbolUnder.color = !active ? Color.white : new Color(1, 1, 1, 0);
            (this.Block as SpecialBlock).SymbolOver.color = !active ? new Color(1, 1, 1, 0) : Color.white;
        }

        IsCovered = active;
    }

    /// <summary>
    /// Start, End and Count also count as special here.
    /// </summary>
    public bool IsSpecial() {
        return this.Type != Types.Red && this.Type != Types.Blue;
    }

    /// <summary>
    /// Copies the cell's Direction, NumOfSteps and CountType into the concrete block component;
    /// types not listed only get the scale reset and the sprite reload.
    /// </summary>
    public void ApplyVariables() {

        switch (this.Type) {
            //Don't apply to everything because properties might be null
            case Types.Throw:
                transform.GetComponentInChildren<BlockThrow>().MoveDirection = Direction;
                transform.GetComponentInChildren<BlockThrow>().NoOfSteps = NumOfSteps;
                break;
            case Types.MoveBoard:
                transform.GetComponentInChildren<BlockMoveBoard>().MoveDirection = Direction;
                break;
            case Types.MoveLine:
                transform.GetComponentInChildren<BlockMoveLine>().MoveDirection = Direction;
                break;
            case Types.Swap:
                transform.GetComponentInChildren<BlockSwap>().MoveDirection = Direction;
                break;
            case Types.Count:
                transform.GetComponentInChildren<BlockCount>().CountType = CountType;
                transform.GetComponentInChildren<BlockCount>().direction = Direction;
                break;
        }

        transform.GetComponentInChildren<Block>().transform.localScale = Vector3.one;

        if (this.IsSpecial()) {
            (transform.GetComponentInChildren<Block>() as SpecialBlock).LoadSprite();
        }
    }

    public void ToggleFlag() {
        SetFlag(!IsFlagged);
    }

    public void SetFlag(bool active) {
        
        // Passed tiles, Count, Start and End tiles, and calls that would not change the state are
        // ignored, so triggers and events fire only on a real change.
        if (PlayerPassed == false && this.Type != Types.Count && this.Type != Types.Start && this.Type != Types.End && IsFlagged != active) {
            IsFlagged = active;
            if (active == true) {
                Flag.GetComponentInChildren<Animator>().SetTrigger("Arrive");
                if (Evt_FlagOn != null) {
                    Evt_FlagOn();
                }
                if (OneTimeEvt_FlagOn != null) {
                    OneTimeEvt_FlagOn();
                    OneTimeEvt_FlagOn = null;
                }
            } else {
                Flag.GetComponentInChildren<Animator>().SetTrigger("Cancel");
                if (Evt_FlagOff != null) {
                    Evt_FlagOff();
                }
                if (OneTimeEvt_FlagOff != null) {
                    OneTimeEvt_FlagOff();
                    OneTimeEvt_FlagOff = null;
                }
            }
        }
    }

    /// <summary>
    /// Any string other than the five cases throws.
    /// </summary>
    public void Feedback(string feedback) {

        Animator sprAnim = transform.Find("Sprite").GetComponent<Animator>();

        switch (feedback) {
            case "up":
                sprAnim.SetTrigger("Lifted");
                break;
            case "down":
                sprAnim.SetTrigger("Touched");
                break;
            case "shake":
                sprAnim.SetTrigger("Shake");
                break;
            case "scale":
                sprAnim.SetTrigger("Scale");
                break;
            case "reset":
                sprAnim.SetTrigger("Reset");
                break;
            default:
                throw new Exception();
        }
    }

    /// <summary>
    /// With active true this fades from transparent to opaque white. At 60 fps (deltaTime ≈ 0.0167)
    /// it takes about 11 frames, and the clamp makes the last frame land exactly on the end colour.
    /// </summary>
    IEnumerator ChangeAlpha(SpriteRenderer spr, bool active) {
        Color start = !active ? Color.white : new Color(1, 1, 1, 0);
        Color end = !active ? new Color(1, 1, 1, 0) : Color.white;

        float elapsed = 0;
        float duration = 0.175f;

        while (elapsed < duration) {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
            spr.color = Color.Lerp(start, end, elapsed / duration);

            yield return null;
        }
    }

    /// <summary>
    /// Runs the one-time listener once and then drops it.
    /// </summary>
    public void MouseDown() {
        if (OneTimeEvt_MouseDown != null) {
            OneTimeEvt_MouseDown();
            OneTimeEvt_MouseDown = null;
        }
    }

    public void SetSpriteLayer(int layer) {
        // Without the includeInactive argument, sprites on inactive children keep their old
        // sortingOrder.
        SpriteRenderer[] sprs = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spr in sprs) {
            spr.sortingOrder = layer;
        }
    }
}
