/*
 * Switch cell whose Activate and LoadSprite are both empty.
 */
using UnityEngine;

public class BlockSwitch : SpecialBlock {

    public override void Activate()
    {
    }

    public override void LoadSprite()
    {
    }
}
