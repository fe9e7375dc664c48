/*
 * Special cell that, when activated, shifts the whole grid in MoveDirection by running a
 * ShiftAllCmd through CmdManager. When the command's animation ends, the grid resolves the cell
 * the player now stands on, refreshes radials and guides, and sets the broom back to idle.
 * LoadSprite picks the unused, used and effect sprites for the direction; Left and Right share the
 * side art, and Right mirrors it.
 */
using UnityEngine;

public class BlockMoveBoard : SpecialBlock {


    /// <summary>
    /// Sets both the shift direction and the sprite set.
    /// </summary>
    public Sweeper.Directions MoveDirection;
    [Space(1f)]
    public Sprite BoardUp;
    public Sprite BoardDown;
    public Sprite BoardSide;
    public Sprite BoardUpUsed;
    public Sprite BoardDownUsed;
    public Sprite BoardSideUsed;
    public Sprite BoardUpEffect;
    public Sprite BoardDownEffect;
    public Sprite BoardSideEffect;


    public override void Activate()
    {
        ShiftGrid();
    }

    void ShiftGrid()
    {
        ShiftAllCmd c = new ShiftAllCmd(MoveDirection);
        // Runs after the shift animation ends, not when the command is issued.
        c.animationEndedEvent += () =>
        {
            Grid.instance.PlayerOnNewBlock();
            Grid.instance.RefreshRadials();
            Grid.instance.RefreshGuides();
            Grid.PlayerObject.GetComponent<CharacterAnimation>().BroomAnimator.SetTrigger("BroomIdle");
        };
        CmdManager.ExecCommand(c);
        // The effect animation is stopped and hidden as soon as the command is issued, before the
        // shift animation ends.
        Anim.Stop();
        Anim.gameObject.SetActive(false);

        SoundEffectsPlayer.Instance.Play("sfx-tile-especial", false, false, .9f, 1.1f);
    }

    public override void LoadSprite()
    {
        switch (MoveDirection)
        {
            case Sweeper.Directions.Up:
                SymbolOver.sprite = BoardUp;
                SymbolOver.flipX = false;
                SymbolUnder.sprite = BoardUpUsed;
                SymbolUnder.flipX = false;

                Anim.GetComponent<SpriteRenderer>().sprite = BoardUpEffect;
                break;
            case Sweeper.Directions.Down:
                SymbolOver.sprite = BoardDown;
                SymbolOver.flipX = false;
                SymbolUnder.sprite = BoardDownUsed;
                SymbolUnder.flipX = false;
                
                Anim.GetComponent<SpriteRenderer>().sprite = BoardDownEffect;
                break;
            case Sweeper.Directions.Left:
                SymbolOver.sprite = BoardSide;
                SymbolOver.flipX = false;
                SymbolUnder.sprite = BoardSideUsed;
                SymbolUnder.flipX = false;

                Anim.GetComponent<SpriteRenderer>().sprite = BoardSideEffect;
                // Left resets flipX on the effect sprite, while Up and Down leave it as it was.
                Anim.GetComponent<SpriteRenderer>().flipX = false;
                break;
            case Sweeper.Directions.Right:
                SymbolOver.sprite = BoardSide;
                SymbolOver.flipX = true;
                SymbolUnder.sprite = BoardSideUsed;
                SymbolUnder.flipX = true;

                Anim.GetComponent<SpriteRenderer>().sprite = BoardSideEffect;
                Anim.GetComponent<SpriteRenderer>().flipX = true;
                break;
        }
    }
}
