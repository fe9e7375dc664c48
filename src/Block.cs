using UnityEngine;

/// <summary>
/// Base of every tile kind; GridCell activates it when the hero steps on its cell.
/// </summary>
public abstract class Block : MonoBehaviour
{
    /// <summary>
    /// The cell that holds this block, set by SetVars once the block is parented under it.
    /// </summary>
    public GridCell Cell { get; private set; }

    public abstract void Activate();

    public void SetVars()
    {
        Cell = GetComponentInParent<GridCell>();
    }
}
