/// <summary>
/// Command that puts the player object straight onto a target cell's position, then passes
/// animationEndedEvent to CallDelayed with a 0.1 second delay.
/// </summary>
public class PortalCmd : Command {
    private GridCell target;

    public event System.Action animationEndedEvent;

    public PortalCmd (GridCell target) {
        this.target = target;
    }

    public override void execute () {
        Grid.PlayerObject.transform.position = target.transform.position;
        GameManager.instance.CallDelayed(animationEndedEvent, 0.1f);
    }
}
