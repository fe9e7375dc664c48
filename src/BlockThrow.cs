/*
 * Special cell that, when activated, throws the player NoOfSteps cells in MoveDirection by running
 * a ThrowPlayerCmd through CmdManager. LoadSprite picks the unused, used and effect sprites for
 * the direction. Left and Right share the side art, and Right mirrors it.
 */
using UnityEngine;

public class BlockThrow : SpecialBlock
{
    [ReadOnly]
    public Sweeper.Directions MoveDirection;
    [ReadOnly]
    public int NoOfSteps = 1;
    [Space(1f)]
    public Sprite ThrowUp;
    public Sprite ThrowUpUsed;
    public Sprite ThrowUpFx;
    public Sprite ThrowDown;
    public Sprite ThrowDownUsed;
    public Sprite ThrowDownFx;
    public Sprite ThrowSide;
    public Sprite ThrowSideUsed;
    public Sprite ThrowSideFx;

    public override void Activate()
    {
        ThrowPlayer();
    }

    /// <summary>
    /// Throws the player NoOfSteps cells from this cell; on landing the grid resolves the player on
    /// its new cell and the broom is reset.
    /// </summary>
    void ThrowPlayer()
    {
        ThrowPlayerCmd c = new ThrowPlayerCmd(GetComponentInParent<GridCell>(), MoveDirection, NoOfSteps);
        // Unlike the shifting blocks, radials and guides are not refreshed when the throw lands.
        c.animationEndedEvent += () =>
        {
            Grid.instance.PlayerOnNewBlock();
            Grid.PlayerObject.GetComponent<CharacterAnimation>().BroomAnimator.SetTrigger("BroomIdle");
        };
        CmdManager.ExecCommand(c);
        Anim.Stop();
        Anim.gameObject.SetActive(false);

        // Plays its own throw sound instead of the shared special-tile sound.
        SoundEffectsPlayer.Instance.Play("sfx-tile-quicou", false, false, .9f, 1.1f);
    }

    public override void LoadSprite()
    {
        switch (MoveDirection)
        {
            case Sweeper.Directions.Up:
                SymbolOver.sprite = ThrowUp;
                SymbolOver.flipX = false;
                SymbolUnder.sprite = ThrowUpUsed;
                SymbolUnder.flipX = false;

                Anim.GetComponent<SpriteRenderer>().sprite = ThrowUpFx;
                break;
            case Sweeper.Directions.Down:
                SymbolOver.sprite = ThrowDown;
                SymbolOver.flipX = false;
                SymbolUnder.sprite = ThrowDownUsed;
                SymbolUnder.flipX = false;

                Anim.GetComponent<SpriteRenderer>().sprite = ThrowDownFx;
                break;
            case Sweeper.Directions.Left:
                SymbolOver.sprite = ThrowSide;
                SymbolOver.flipX = false;
                SymbolUnder.sprite = ThrowSideUsed;
                SymbolUnder.flipX = false;

                Anim.GetComponent<SpriteRenderer>().sprite = ThrowSideFx;
                Anim.GetComponent<SpriteRenderer>().flipX = false;
                break;
            case Sweeper.Directions.Right:
                SymbolOver.sprite = ThrowSide;
                SymbolOver.flipX = true;
                SymbolUnder.sprite = ThrowSideUsed;
                SymbolUnder.flipX = true;

                Anim.GetComponent<SpriteRenderer>().sprite = ThrowSideFx;
                Anim.GetComponent<SpriteRenderer>().flipX = true;
                break;
        }
    }
    
}
