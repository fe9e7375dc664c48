/*
 * Abstract Block base that holds symbol renderers, animation and particles. Subclasses supply
 * LoadSprite, and Activate does nothing here.
 */
using UnityEngine;

public abstract class SpecialBlock : Block
{
    

    public SpriteRenderer SymbolOver;
    public SpriteRenderer SymbolUnder;

    public Animation Anim;
    public ParticleSystem Particle;

    public abstract void LoadSprite();
    public override void Activate()
    {
        
    }
}
