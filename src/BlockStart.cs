/*
 * Start cell with no activation effect and no sprite of its own.
 */
using UnityEngine;

public class BlockStart : SpecialBlock {

    public override void Activate()
    {
    }

    public override void LoadSprite()
    {
    }
}
