/*
 * Special cell that, when activated, shifts only the line through its own cell in MoveDirection by
 * running a ShiftLineCmd through CmdManager. When the command's animation ends, the grid resolves
 * the player's new cell, refreshes radials and guides, and sets the broom back to idle. LoadSprite
 * picks the unused, used and effect sprites for the direction; Left and Right share the side art,
 * and Right mirrors it.
 */
using UnityEngine;

public class BlockMoveLine : SpecialBlock
{


    public Sweeper.Directions MoveDirection;
    [Space(1f)]
    public Sprite LineUp;
    public Sprite LineDown;
    public Sprite LineSide;
    public Sprite LineUpUsed;
    public Sprite LineDownUsed;
    public Sprite LineSideUsed;
    public Sprite LineUpFx;
    public Sprite LineDownFx;
    public Sprite LineSideFx;


    public override void Activate()
    {
        ShiftLine();
    }

    void ShiftLine()
    {
        // The command gets this block's own cell, which fixes which line is shifted.
        ShiftLineCmd c = new ShiftLineCmd(GetComponentInParent<GridCell>(), MoveDirection);
        // Runs after the shift animation ends, not when the command is issued.
        c.animationEndedEvent += () =>
        {
            Grid.instance.PlayerOnNewBlock();
            Grid.instance.RefreshRadials();
            Grid.instance.RefreshGuides();
            Grid.PlayerObject.GetComponent<CharacterAnimation>().BroomAnimator.SetTrigger("BroomIdle");
        };
        CmdManager.ExecCommand(c);
        // The effect is stopped and hidden right after the command is issued.
        Anim.Stop();
        Anim.gameObject.SetActive(false);

        SoundEffectsPlayer.Instance.Play("sfx-tile-especial", false, false, .9f, 1.1f);
    }

    public override void LoadSprite()
    {
        switch (MoveDirection)
        {
            case Sweeper.Directions.Up:
                SymbolOver.sprite = LineUp;
                SymbolOver.flipX = false;
                SymbolUnder.sprite = LineUpUsed;
                SymbolUnder.flipX = false;
                
                Anim.GetComponent<SpriteRenderer>().sprite = LineUpFx;
                break;
            case Sweeper.Directions.Down:
                SymbolOver.sprite = LineDown;
                SymbolOver.flipX = false;
                SymbolUnder.sprite = LineDownUsed;
                SymbolUnder.flipX = false;
                
                Anim.GetComponent<SpriteRenderer>().sprite = LineDownFx;
                break;
            case Sweeper.Directions.Left:
                SymbolOver.sprite = LineSide;
                SymbolOver.flipX = false;
                SymbolUnder.sprite = LineSideUsed;
                SymbolUnder.flipX = false;
                
                Anim.GetComponent<SpriteRenderer>().sprite = LineSideFx;
                // Left resets flipX on the effect sprite, while Up and Down leave it as it was.
                Anim.GetComponent<SpriteRenderer>().flipX = false;
                break;
            case Sweeper.Directions.Right:
                SymbolOver.sprite = LineSide;
                SymbolOver.flipX = true;
                SymbolUnder.sprite = LineSideUsed;
                SymbolUnder.flipX = true;
                
                Anim.GetComponent<SpriteRenderer>().sprite = LineSideFx;
                Anim.GetComponent<SpriteRenderer>().flipX = true;
                break;
        }
    }

}
