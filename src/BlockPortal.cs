/*
 * Portal cell that moves the player from an entrance to the exit cell at TargetPosition.
 * Activating an entrance starts its particles, turns the player's sprites white after 0.4 s and
 * teleports at 0.5 s. The teleport runs a PortalCmd and restores SpriteMaterial 0.1 s later.
 * Activating an exit only resolves the player on the grid and plays the exit particles.
 */
using UnityEngine;

public class BlockPortal : SpecialBlock {

    public enum Type { Entrance, Exit}

    public Type CellType;
    
    [HideInInspector]
    public GridCell m_PortalExit;
    [HideInInspector]
    public Vector2 TargetPosition;

    public ParticleSystem ParticleIn;
    public ParticleSystem ParticleOut;

    [Space]
    public Material WhiteMaterial;
    public Material SpriteMaterial;

    public override void Activate()
    {
        if(CellType == Type.Entrance)
        {
            GameManager.instance.CallDelayed(() => { SwapPlayerMaterial(WhiteMaterial); }, 0.4f);
            GameManager.instance.CallDelayed(() => { Teleport(); }, 0.5f);
            ParticleIn.Play(true);
        }
        else
        {
            Grid.instance.PlayerOnNewBlock();
            ParticleOut.Play(true);
        }

    }

    void Teleport()
    {
        m_PortalExit = Grid.instance.GetCell((int)TargetPosition.x, (int)TargetPosition.y);

        PortalCmd c = new PortalCmd(m_PortalExit);
        c.animationEndedEvent += () =>
        {
            Grid.instance.PlayerOnNewBlock();
        };
        CmdManager.ExecCommand(c);

        // This delay starts when the command is issued, not when its animation ends, so the player
        // stays white from 0.4 s to about 0.6 s after activation.
        GameManager.instance.CallDelayed(() => { SwapPlayerMaterial(SpriteMaterial); }, 0.1f);
    }

    public override void LoadSprite()
    {
        switch (CellType)
        {
            case Type.Entrance:
                SymbolOver.sprite = Resources.Load<Sprite>("GameSprites/PortalEntrance");
                SymbolUnder.sprite = Resources.Load<Sprite>("GameSprites/PortalEntranceUsed");
                break;
            case Type.Exit:
                // An exit shows no symbol before it is used.
                SymbolOver.sprite = null;
                SymbolUnder.sprite = Resources.Load<Sprite>("GameSprites/PortalExitUsed");
                break;
        }
    }
    void SwapPlayerMaterial(Material newMaterial)
    {
        SpriteRenderer[] listSprites = Grid.PlayerObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spr in listSprites)
        {
            // Setting sharedMaterial swaps the material on every sprite under the player.
            spr.sharedMaterial = newMaterial;
        }
    }
}
