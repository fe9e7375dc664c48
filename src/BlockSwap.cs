/*
 * Special cell that, when activated, swaps lines next to its own cell in MoveDirection by running
 * a SwapLineCmd through CmdManager. When the command's animation ends, the grid refreshes radials
 * and guides, resolves the player's new cell and sets the broom back to idle. LoadSprite picks the
 * unused, used and effect sprites for the direction; Left and Right share the side art, and Right
 * mirrors it.
 */
using UnityEngine;

public class BlockSwap : SpecialBlock
{
    public Sweeper.Directions MoveDirection;

    [Space(1f)]
    public Sprite SwapUp;
    public Sprite SwapDown;
    public Sprite SwapSide;
    public Sprite SwapUpUsed;
    public Sprite SwapDownUsed;
    public Sprite SwapSideUsed;
    public Sprite SwapUpEffect;
    public Sprite SwapDownEffect;
    public Sprite SwapSideEffect;
    

    public override void Activate()
    {
        SwapLine();
    }

    void SwapLine()
    {
        // The command gets this block's own cell as its starting point.
        SwapLineCmd c = new SwapLineCmd(transform.GetComponentInParent<GridCell>(), MoveDirection);
        c.animationEndedEvent += () =>
        {
            // Unlike the other moving blocks, radials and guides are refreshed here before the
            // player's new cell is resolved.
            Grid.instance.RefreshRadials();
            Grid.instance.RefreshGuides();
            Grid.instance.PlayerOnNewBlock();
            Grid.PlayerObject.GetComponent<CharacterAnimation>().BroomAnimator.SetTrigger("BroomIdle");
        };
        CmdManager.ExecCommand(c);
        // The effect is stopped and hidden right after the command is issued, before the swap
        // animation ends.
        Anim.Stop();
        Anim.gameObject.SetActive(false);

        SoundEffectsPlayer.Instance.Play("sfx-tile-especial", false, false, .9f, 1.1f);
    }

    public override void LoadSprite()
    {
        switch (MoveDirection)
        {
            case Sweeper.Directions.Up:
                SymbolOver.sprite = SwapUp;
                SymbolOver.flipX = false;
                SymbolUnder.sprite = SwapUpUsed;
                SymbolUnder.flipX = false;

                Anim.GetComponent<SpriteRenderer>().sprite = SwapUpEffect;
                break;
            case Sweeper.Directions.Down:
                SymbolOver.sprite = SwapDown;
                SymbolOver.flipX = false;
                SymbolUnder.sprite = SwapDownUsed;
                SymbolUnder.flipX = false;
                
                Anim.GetComponent<SpriteRenderer>().sprite = SwapDownEffect;
                break;
            case Sweeper.Directions.Left:
                SymbolOver.sprite = SwapSide;
                SymbolOver.flipX = false;
                SymbolUnder.sprite = SwapSideUsed;
                SymbolUnder.flipX = false;
                
                Anim.GetComponent<SpriteRenderer>().sprite = SwapSideEffect;
                Anim.GetComponent<SpriteRenderer>().flipX = false;
                break;
            case Sweeper.Directions.Right:
                SymbolOver.sprite = SwapSide;
                SymbolOver.flipX = true;
                SymbolUnder.sprite = SwapSideUsed;
                SymbolUnder.flipX = true;
                
                Anim.GetComponent<SpriteRenderer>().sprite = SwapSideEffect;
                // Right mirrors the side effect, and Left clears the mirror; Up and Down leave
                // flipX as it was.
                Anim.GetComponent<SpriteRenderer>().flipX = true;
                break;
        }
    }
}
