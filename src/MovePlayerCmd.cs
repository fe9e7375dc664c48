using UnityEngine;

/// <summary>
/// Walks the player from one tile to the next over one shift duration.
/// </summary>
public class MovePlayerCmd : Command
{
    private Vector3 from;
    private Vector3 to;

    public event System.Action animationEndedEvent;

    public MovePlayerCmd(Vector3 from, Vector3 to)
    {
        this.from = from;
        this.to = to;
    }

    public override void execute()
    {
        MoveObject(Grid.PlayerObject, from, to, Grid.instance.m_ShiftAnimDuration, animationEndedEvent);
    }
}
