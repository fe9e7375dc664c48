using UnityEngine;

/// <summary>
/// Receives the events of the animation on its GameObject and runs what the code hooked on them.
/// </summary>
public class AnimationAnchors : MonoBehaviour
{
    public System.Action CellCrack;

    // Called by the crack animation's event.
    public void OnCellCrack()
    {
        if (CellCrack != null)
        {
            CellCrack();
        }
    }
}
