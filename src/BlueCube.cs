/*
 * Block whose activation does nothing; bluePitch is static, so every instance shares one value.
 */
using UnityEngine;

public class BlueCube : Block {

    public static float bluePitch;
    public override void Activate()
    {

    }

}
