/*
 * Swaps two neighbouring rows (Up or Down) or columns (Left or Right) of the grid, wrapping from
 * the last line to the first. The constructor fixes both line indices and their distance; Switch
 * then walks across the lines, starting an Animate coroutine for each pair of cells 0.1 seconds
 * apart while swapping that pair in the grid array and their GridIndex at once. The player's
 * sprite layer is raised to 10 during the swap and reset to 0 before animationEndedEvent fires.
 */
using UnityEngine;
using System.Collections;

public class SwapLineCmd : Command {
    private Sweeper.Directions direction;
    private int line;
    private int nextLine;
    private int dist;
    public event System.Action animationEndedEvent;

    /// <summary>
    /// line comes from the selector's Y for vertical swaps and its X for horizontal ones. dist is 1
    /// for neighbours and becomes the line count minus one on wrap; with Height 5, Up from row 4
    /// gives nextLine 0 and dist 4.
    /// </summary>
    public SwapLineCmd (GridCell selector, Sweeper.Directions direction) {
        this.direction = direction;

        switch (this.direction) {
            case Sweeper.Directions.Up: {
                line = selector.GridIndex.Y;
                nextLine = line + 1;
                dist = 1;
                if (nextLine > Grid.instance.Height - 1) {
                    nextLine = 0;
                    dist = Grid.instance.Height - 1;
                }
                break;
            }
            case Sweeper.Directions.Down: {
                line = selector.GridIndex.Y;
                nextLine = line - 1;
                dist = 1;
                if (nextLine < 0) {
                    nextLine = Grid.instance.Height - 1;
                    dist = Grid.instance.Height - 1;
                }
                break;
            }
            case Sweeper.Directions.Left: {
                line = selector.GridIndex.X;
                nextLine = line - 1;
                dist = 1;
                if (nextLine < 0) {
                    nextLine = Grid.instance.Width - 1;
                    dist = Grid.instance.Width - 1;
                }
                break;
            }
            case Sweeper.Directions.Right: {
                line = selector.GridIndex.X;
                nextLine = line + 1;
                dist = 1;
                if (nextLine > Grid.instance.Width - 1) {
                    nextLine = 0;
                    dist = Grid.instance.Width - 1;
                }
                break;
            }
        }
    }

    public override void execute () {
        Grid.instance.StartCoroutine(Switch());
    }

    private IEnumerator Switch () {
        float tweenTime = 0.25f;
        float waitTime = 0.1f;
        // Mathf.Log with one argument is the natural log, so longer jumps take longer but not in
        // proportion: dist 1 gives one m_ShiftAnimDuration, dist 4 about 2.39 of them.
        float switchTime = Grid.instance.m_ShiftAnimDuration * (Mathf.Log(dist) + 1);

        WaitForSeconds tweenWait = new WaitForSeconds(tweenTime / 2);
        Debug.Log(dist);
        WaitForSeconds moveWait = new WaitForSeconds(switchTime / 2);
        WaitForSeconds stepWait = new WaitForSeconds(waitTime);

        Grid.instance.GetPlayer().SetSpriteLayer(10);

        yield return new WaitForSeconds(0.1f);

        if (Sweeper.IsVertical(direction)) {
            for (int x = 0; x < Grid.instance.Width; x++) {
                // Animate receives both cells before the array swap below, so it animates the
                // right pair; the swap changes only the array and indices, not transforms, which
                // Animate reads after its first wait.
                Grid.instance.StartCoroutine(Animate(Grid.instance.GetCell(x, line), Grid.instance.GetCell(x, nextLine), tweenTime, switchTime, tweenWait, moveWait));
                
                // shift logically
                GridCell tempSelector = Grid.instance.GetCell(x, line);

                Grid.instance.SetCell(x, line, Grid.instance.GetCell(x, nextLine));
                Grid.instance.SetCell(x, nextLine, tempSelector);

                // Reassigns the row indices so each cell's GridIndex matches its new slot.
                Grid.instance.GetCell(x, line).GridIndex.Y = line;
                Grid.instance.GetCell(x, nextLine).GridIndex.Y = nextLine;

                yield return stepWait;
            }
        } else {
            for (int y = 0; y < Grid.instance.Height; y++) {
                Grid.instance.StartCoroutine(Animate(Grid.instance.GetCell(line, y), Grid.instance.GetCell(nextLine, y), tweenTime, switchTime, tweenWait, moveWait));

                // shift logically
                GridCell tempSelector = Grid.instance.GetCell(line, y);

                Grid.instance.SetCell(line, y, Grid.instance.GetCell(nextLine, y));
                Grid.instance.SetCell(nextLine, y, tempSelector);

                Grid.instance.GetCell(line, y).GridIndex.X = line;
                Grid.instance.GetCell(nextLine, y).GridIndex.X = nextLine;

                yield return stepWait;
            }
        }

        // The last pair's Animate started one step earlier; waiting its lift time plus the full
        // switchTime lets that pair's move finish before the layer resets and subscribers run.
        yield return tweenWait;

        yield return new WaitForSeconds(switchTime);

        Grid.instance.GetPlayer().SetSpriteLayer(0);

        if (animationEndedEvent != null) {
            animationEndedEvent();
        }
    }

    /// <summary>
    /// forth is lifted (scaled to 1.25, shadow lowered one unit), then flown to back's position
    /// offset 2 units along -z while back moves to forth's old position; the callback snaps forth
    /// onto backPos exactly. Halfway through the move its scale and shadow start returning.
    /// </summary>
    private IEnumerator Animate (GridCell forth, GridCell back, float tweenTime, float switchTime, WaitForSeconds tweenWait, WaitForSeconds moveWait) {
        GameObject shadow = forth.transform.GetChild(0).Find("Block Shadow").gameObject;
        Vector3 shadowPos = shadow.transform.localPosition;
        
        LeanTween.scale(forth.gameObject, Vector3.one * 1.25f, tweenTime).setEaseOutBack();
        LeanTween.moveLocal(shadow, shadowPos + Vector3.down, tweenTime).setEaseOutBack();
        
        yield return tweenWait;

        Vector3 forthPos = forth.transform.position;
        Vector3 backPos = back.transform.position;
        forth.transform.position += Vector3.back * 2;
        LeanTween.move(forth.gameObject, backPos + (Vector3.back * 2), switchTime).setEaseOutBack().setOnComplete(() => {
           forth.transform.position = backPos;
        });
        LeanTween.move(back.gameObject, forthPos, switchTime).setEaseOutBack();

        yield return moveWait;

        LeanTween.scale(forth.gameObject, Vector3.one, tweenTime).setEaseOutExpo();
        LeanTween.moveLocal(shadow, shadowPos, tweenTime).setEaseOutExpo();
    }
}
