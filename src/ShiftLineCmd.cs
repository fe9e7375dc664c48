/*
 * Rotates one column or row of the grid by one cell with wraparound. The cell at the leading end
 * is lifted and flown to the opposite end while the rest tween one step along, then the grid's
 * cell array and each cell's GridIndex are updated to match. execute starts Shift on the grid, but
 * Shift is public so a batched shift can start it directly. Animate only moves transforms, so the
 * logical rotation in Shift still reads the unshifted array, and animationEndedEvent fires after a
 * final wait.
 */
using UnityEngine;
using System.Collections;

public class ShiftLineCmd : Command
{
    private Sweeper.Directions direction;
    private GridCell selector;

    public event System.Action animationEndedEvent;

    public ShiftLineCmd (GridCell selector, Sweeper.Directions direction) {
        this.direction = direction;
        this.selector = selector;
    }

    public override void execute () {
        Grid.instance.StartCoroutine(Shift());
    }

    /// <summary>
    /// Timings derive from m_ShiftAnimDuration: the move tweens last twice that, and each
    /// WaitForSeconds is half its tween; with a duration of 0.2 the moves take 0.4 seconds and the
    /// lifted cell starts settling 0.2 seconds in.
    /// </summary>
    public IEnumerator Shift () {
        float tweenTime = 0.25f;
        float moveTime = Grid.instance.m_ShiftAnimDuration * 2;

        WaitForSeconds tweenWait = new WaitForSeconds(tweenTime / 2);
        WaitForSeconds moveWait = new WaitForSeconds(moveTime / 2);

        yield return new WaitForSeconds(0.1f);

        GridCell bigCell;
        GridCell tempSelector;
        Vector3 firstBlockPosition;

        switch(direction) {
            // Vertical Movement
            case Sweeper.Directions.Up: {
                //starting at index 0, get curr cell and move to next cel
                int columnToUp = selector.GridIndex.X;
                // Up: the top cell wraps to row 0's position while rows 0 to Height-2 each move up
                // one; these bounds keep i+1 inside the column and leave the wrapping cell out of
                // the loop.
                bigCell = Grid.instance.GetCell(columnToUp, Grid.instance.Height - 1);
                firstBlockPosition = Grid.instance.GetCell(columnToUp, 0).transform.position;
                yield return Animate(bigCell, firstBlockPosition, 0, Grid.instance.Height - 2, columnToUp, Sweeper.Directions.Up, tweenTime, moveTime, tweenWait, moveWait);

                //shift cells in logic
                tempSelector = Grid.instance.GetCell(columnToUp, Grid.instance.Height - 1);
                // Walks from the top down so each row copies its lower neighbour before that
                // neighbour is overwritten; row 0 takes the saved top cell. With rows A,B,C,D (0
                // to 3) the column becomes D,A,B,C.
                for (int y = Grid.instance.Height - 1; y >= 0; y--) {
                    if (y - 1 < 0) {
                        Grid.instance.SetCell(columnToUp, y, tempSelector);
                    } else {
                        Grid.instance.SetCell(columnToUp, y, Grid.instance.GetCell(columnToUp, y - 1));
                    }
                    // Keeps each cell's stored row equal to its new slot in the array.
                    Grid.instance.GetCell(columnToUp, y).GridIndex.Y = y;
                }
                break;
            }
            case Sweeper.Directions.Down: {
                int columnToDown = selector.GridIndex.X;
                // Down mirrors Up: row 0 wraps to the top and rows 1 to Height-1 each move down
                // one.
                bigCell = Grid.instance.GetCell(columnToDown, 0);
                firstBlockPosition = Grid.instance.GetCell(columnToDown, Grid.instance.Height - 1).transform.position;
                yield return Animate(bigCell, firstBlockPosition, 1, Grid.instance.Height - 1, columnToDown, Sweeper.Directions.Down, tweenTime, moveTime, tweenWait, moveWait);

                tempSelector = Grid.instance.GetCell(columnToDown, 0);
                // Walks upward so each row copies the one above before that one changes; A,B,C,D
                // becomes B,C,D,A.
                for (int y = 0; y < Grid.instance.Height; y++) {
                    if (y == Grid.instance.Height - 1) {
                        Grid.instance.SetCell(columnToDown, y, tempSelector);
                    } else {
                        Grid.instance.SetCell(columnToDown, y, Grid.instance.GetCell(columnToDown, y + 1));
                    }
                    Grid.instance.GetCell(columnToDown, y).GridIndex.Y = y;
                }
                break;
            }

            // Horizontal Movement
            case Sweeper.Directions.Left: {
                // Left uses the selector's row; column 0 wraps to the last column and columns 1 to
                // Width-1 move left one, with the logical loop running left to right for the same
                // overwrite reason as Down.
                int rowToLeft = selector.GridIndex.Y;
                bigCell = Grid.instance.GetCell(0, rowToLeft);
                firstBlockPosition = Grid.instance.GetCell(Grid.instance.Width - 1, rowToLeft).transform.position;
                yield return Animate(bigCell, firstBlockPosition, 1, Grid.instance.Width - 1, rowToLeft, Sweeper.Directions.Left, tweenTime, moveTime, tweenWait, moveWait);

                tempSelector = Grid.instance.GetCell(0, rowToLeft);
                for (int x = 0; x < Grid.instance.Width; x++) {
                    if (x == Grid.instance.Width - 1) {
                        Grid.instance.SetCell(x, rowToLeft, tempSelector);
                    } else {
                        Grid.instance.SetCell(x, rowToLeft, Grid.instance.GetCell(x + 1, rowToLeft));
                    }
                    Grid.instance.GetCell(x, rowToLeft).GridIndex.X = x;
                }
                break;
            }
            case Sweeper.Directions.Right: {
                int rowToRight = selector.GridIndex.Y;
                // Right mirrors Left: the last column wraps to column 0 while columns 0 to Width-2
                // move right one, and the logical loop runs from the right end so no entry is read
                // after being overwritten.
                bigCell = Grid.instance.GetCell(Grid.instance.Width - 1, rowToRight);
                firstBlockPosition = Grid.instance.GetCell(0, rowToRight).transform.position;
                yield return Animate(bigCell, firstBlockPosition, 0, Grid.instance.Width - 2, rowToRight, Sweeper.Directions.Right, tweenTime, moveTime, tweenWait, moveWait);

                tempSelector = Grid.instance.GetCell(Grid.instance.Width - 1, rowToRight);
                for (int x = Grid.instance.Width - 1; x >= 0; x--) {
                    if (x == 0) {
                        Grid.instance.SetCell(x, rowToRight, tempSelector);
                    } else {
                        Grid.instance.SetCell(x, rowToRight, Grid.instance.GetCell(x - 1, rowToRight));
                    }
                    Grid.instance.GetCell(x, rowToRight).GridIndex.X = x;
                }
                break;
            }
        }

        // Animate returned one duration after the moves began, so this wait brings the total to
        // 2.1 durations, just past the 2-duration move tweens, before subscribers are told.
        yield return new WaitForSeconds(Grid.instance.m_ShiftAnimDuration * 1.1f);

        if (animationEndedEvent != null) {
            animationEndedEvent();
        }
    }

    /// <summary>
    /// Lifts the wrapping cell by scaling it to 1.25 and lowering its shadow one unit, tweens cells
    /// forFrom to forTo one slot in dir, flies the wrapping cell to firstBlockPosition, then after
    /// half the move time starts scaling it and its shadow back. axis is the column for vertical
    /// moves and the row for horizontal ones.
    /// </summary>
    private IEnumerator Animate (GridCell bigCell, Vector3 firstBlockPosition, int forFrom, int forTo, int axis, Sweeper.Directions dir, float tweenTime, float moveTime, WaitForSeconds tweenWait, WaitForSeconds moveWait) {
        // Expects the cell's first child to hold a child named Block Shadow; without it Find
        // returns null and reading gameObject throws.
        GameObject shadow = bigCell.transform.GetChild(0).Find("Block Shadow").gameObject;
        Vector3 shadowPos = shadow.transform.localPosition;

        LeanTween.scale(bigCell.gameObject, Vector3.one * 1.25f, tweenTime).setEaseOutBack();
        LeanTween.moveLocal(shadow, shadowPos + Vector3.down, tweenTime).setEaseOutBack();
        
        yield return tweenWait;
        
        for (int i = forFrom; i <= forTo; i++) {
            Vector3 nextPosition;
            switch (dir) {
                // Vertical Movement
                case Sweeper.Directions.Up: {
                    //starting at index 0, get curr cell and move to next cel
                    nextPosition = Grid.instance.GetCell (axis, i + 1).transform.position;
                    LeanTween.move(Grid.instance.GetCell(axis, i).gameObject, nextPosition, moveTime).setEaseOutBack();
                    break;
                }
                case Sweeper.Directions.Down: {
                    nextPosition = Grid.instance.GetCell (axis, i - 1).transform.position;
                    LeanTween.move(Grid.instance.GetCell(axis, i).gameObject, nextPosition, moveTime).setEaseOutBack();
                    break;
                }

                // Horizontal Movement
                case Sweeper.Directions.Left: {
                    nextPosition = Grid.instance.GetCell (i - 1, axis).transform.position;
                    LeanTween.move(Grid.instance.GetCell(i, axis).gameObject, nextPosition, moveTime).setEaseOutBack();
                    break;
                }
                case Sweeper.Directions.Right: {
                    nextPosition = Grid.instance.GetCell (i + 1, axis).transform.position;
                    LeanTween.move(Grid.instance.GetCell(i, axis).gameObject, nextPosition, moveTime).setEaseOutBack();
                    break;
                }
            }
        }

        // The wrapping cell travels offset 2 units along -z so it is apart in depth from the cells
        // it passes; the completion callback removes the same offset, leaving it exactly at
        // firstBlockPosition.
        bigCell.transform.position += Vector3.back * 2;
        LeanTween.move(bigCell.gameObject, firstBlockPosition + (Vector3.back * 2), moveTime).setEaseOutBack().setOnComplete(() => {
            bigCell.transform.position -= Vector3.back * 2;
        });

        yield return moveWait;

        // The settle tweens start while the moves still have half their time left, and Animate
        // returns right after starting them.
        LeanTween.scale(bigCell.gameObject, Vector3.one, tweenTime).setEaseOutExpo();
        LeanTween.moveLocal(shadow, shadowPos, tweenTime).setEaseOutExpo();
    }
}
