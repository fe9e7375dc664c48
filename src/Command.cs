using UnityEngine;

/// <summary>
/// A game action run by CmdManager.
/// </summary>
public abstract class Command
{
    public abstract void execute();

    /// <summary>
    /// Tweens the object from one world position to another and calls onEnd, if any, when it arrives.
    /// </summary>
    protected void MoveObject(GameObject obj, Vector3 from, Vector3 to, float duration, System.Action onEnd)
    {
        obj.transform.position = from;
        LeanTween.move(obj, to, duration).setOnComplete(onEnd);
    }
}
