/*
 * Shifts every column (for Up or Down) or every row (for Left or Right) by one cell, building one
 * ShiftLineCmd per line and starting each line's Shift 0.05 seconds after the previous one, so the
 * grid ripples across. Only the last line's command is tied to this command's end event.
 */
using UnityEngine;

public class ShiftAllCmd : Command {
    private Sweeper.Directions direction;
    public event System.Action animationEndedEvent;

    /// <summary>
    /// Shifts all lines at once with a delay between each.
    /// </summary>
    /// <param name="direction">Direction to shift the lines in.</param>
    public ShiftAllCmd (Sweeper.Directions direction) {
        this.direction = direction;
    }

    public override void execute () {
        Grid.instance.StopAllCoroutines();
        if (direction == Sweeper.Directions.Up || direction == Sweeper.Directions.Down) {
            for (int x = 0; x < Grid.instance.Width; x++) {
                // ShiftLineCmd reads only the selector's X for vertical shifts, so row 0 is an
                // arbitrary pick; cmd is declared inside the loop, so each delayed lambda captures
                // its own command.
                var cmd = new ShiftLineCmd(Grid.instance.GetCell(x, 0), direction);
                if (x == Grid.instance.Width - 1) {
                    // Adds the subscribers present when execute runs; handlers added later are not
                    // forwarded. With Width 6 this last column starts 0.25 seconds after the
                    // first.
                    cmd.animationEndedEvent += animationEndedEvent;
                }

                GameManager.instance.CallDelayed(() => {
                    Grid.instance.StartCoroutine(cmd.Shift());
                }, x * 0.05f);
            }
        } else {
            for (int y = 0; y < Grid.instance.Height; y++) {
                var cmd = new ShiftLineCmd(Grid.instance.GetCell(0, y), direction);
                if (y == Grid.instance.Height - 1) {
                    cmd.animationEndedEvent += animationEndedEvent;
                }

                GameManager.instance.CallDelayed(() => {
                    Grid.instance.StartCoroutine(cmd.Shift());
                }, y * 0.05f);
            }
        }
    }
}
