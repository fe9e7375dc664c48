using System;
using UnityEngine;
using UnityEngine.UI;

public class SpecialIslandObject : IslandObject
{
    [Space]
    public int StarsNeeded;
    public Text StarCounter;

    public override void UpdateIsland()
    {
        base.UpdateIsland();

        // Stats and appearance are treated different
        var pair = GameManager.instance.GetIslandById(m_Id);
        // A negative Index means the island id was not found, so nothing is updated.
        if (pair.Index >= 0)
        {
            // Update Stats
            StarsNeeded = pair.Island.StarsNeeded;
            // Counter shows player stars over the requirement, e.g. "12/15".
            StarCounter.text = GameManager.instance.CurrentProgression.PlayerStars + "/" + StarsNeeded;

            // True if we didnt have the chance to update previously
            if (!pair.Island.Unlocked && GameManager.instance.CurrentProgression.PlayerStars >= StarsNeeded)
                {
                // Island is unlocked; we have to add it to the game animation
                pair.Island.Unlocked = true;

                
                var elem = new SceneLevelSelect.AnimStackElem();

                elem.AnimType = SceneLevelSelect.AnimStackElem.AnimTypes.Special;
                elem.Obj = StarCounter.gameObject;

                (GameScene.Instance as SceneLevelSelect).AnimStack.Push(elem);
                
            }

        }
        

    }
}
