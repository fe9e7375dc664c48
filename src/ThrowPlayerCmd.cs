/*
 * Moves the player object a given number of grid steps in one direction, fixing the start and end
 * points at construction and starting the movement when executed.
 */
using UnityEngine;
using System.Collections;

public class ThrowPlayerCmd : Command {
    private Vector3 origin;
    private Vector3 end;

    public event System.Action animationEndedEvent;

    /// <summary>
    /// end is the player's position at construction plus spacing times steps; Right with SpacingX
    /// 1.5 and 3 steps adds 4.5 on x. Any other direction leaves dir zero, so end equals origin.
    /// </summary>
    public ThrowPlayerCmd(GridCell selector, Sweeper.Directions direction, int noOfSteps) {
        Vector3 dir = Vector3.zero;
        float distance = 0;

        switch (direction) {
        case Sweeper.Directions.Up:
            dir = Vector3.up;
            distance = Grid.instance.SpacingY;
            break;
        case Sweeper.Directions.Down:
            dir = -Vector3.up;
            distance = Grid.instance.SpacingY;
            break;
        case Sweeper.Directions.Left:
            dir = -Vector3.right;
            distance = Grid.instance.SpacingX;
            break;
        case Sweeper.Directions.Right:
            dir = Vector3.right;
            distance = Grid.instance.SpacingX;
            break;
        }

        origin = Grid.PlayerObject.transform.position;
        end = Grid.PlayerObject.transform.position + (dir * distance * noOfSteps);
    }

    public override void execute () {
        Grid.instance.StartCoroutine(Throw ());
    }

    private IEnumerator Throw () {
        // Detaches the player from its parent first; the origin and end passed below were captured
        // at construction, not read here.
        Grid.PlayerObject.transform.SetParent(null);

        yield return new WaitForSeconds(0.05f);

        MoveObject(Grid.PlayerObject, origin, end, Grid.instance.m_ShiftAnimDuration * 1.2f, animationEndedEvent);

        // Keeps the coroutine alive for the same length as the duration passed to MoveObject.
        yield return new WaitForSeconds(Grid.instance.m_ShiftAnimDuration * 1.2f);
    }
}
