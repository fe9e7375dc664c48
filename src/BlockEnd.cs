/*
 * Cell block whose activation wins the level through Grid.instance and which has no sprite to
 * load.
 */
using UnityEngine;

public class BlockEnd : SpecialBlock {

	public override void Activate()
    {
        Grid.instance.Win();
    }

    public override void LoadSprite()
    {
    }
}
