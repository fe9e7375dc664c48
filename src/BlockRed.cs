/*
 * Red cell: activating it plays the tile sound and loses the level.
 */
using UnityEngine;

public class BlockRed : Block
{
	public override void Activate()
    {
        SoundEffectsPlayer.Instance.Play("sfx-tile-generico", false, false, .9f, 1.1f);
        Grid.instance.Lose();
    }
}
