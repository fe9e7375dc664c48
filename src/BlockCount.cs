/*
 * Shows a number on a grid cell that counts red cells, either in the eight cells around it or
 * along a line that starts next to it in one direction. Activate gets the count from Grid.instance
 * and passes it to SetCount. SetCount records whether the count is nonzero, reloads the base
 * sprite through LoadSprite and animates the text. In Surrounding mode the block also shows or
 * hides eight child arrows named by compass direction. Each arrow points at a neighbor that passes
 * ConfigureArrow and can hide again when that neighbor fires its activation event.
 */
using UnityEngine;

public class BlockCount : SpecialBlock
{
    /// <summary>
    /// Chooses the counting mode; Activate and LoadSprite both branch on it.
    /// </summary>
    public CountTypes CountType;
    /// <summary>
    /// Used only in Line mode, both for the direction of the count and for choosing the guide
    /// sprite.
    /// </summary>
    public Sweeper.Directions direction = Sweeper.Directions.Down;
    public enum CountTypes { Surrounding, Line }
    public TextMesh Txt;
    /// <summary>
    /// True when the last count passed to SetCount was nonzero; in Surrounding mode it picks the
    /// lit or unlit base sprite.
    /// </summary>
    bool m_SpriteOn;
    public override void Activate()
    {
        switch(CountType)
        {
            case CountTypes.Surrounding:
                // Counts red cells around the cell this block sits in.
                int n = Grid.instance.CountAround(Sweeper.Types.Red, GetComponentInParent<GridCell>());
                // The text is re-animated only when the count differs from what is shown, and the
                // shown text must parse as an integer here.
                if (n != int.Parse(Txt.text))
                {
                    SetCount(n);
                }
                // With a count of zero every arrow is hidden, even toward cells ConfigureArrow
                // would otherwise mark.
                if (n > 0)
                {
                    SetArrows();
                }
                else
                {
                    NoArrows();
                }
                break;
            case CountTypes.Line:
                // Counting starts one cell past this block, so its own cell is left out; for
                // example a block at (2, 5) facing Down starts counting at (2, 4).
                Sweeper.Coord currentBlockCoord = GetComponentInParent<GridCell>().GridIndex.Clone();
                switch(direction)
                {
                    case Sweeper.Directions.Up:
                        // Up raises Y and Down lowers it.
                        currentBlockCoord.Y += 1;
                        break;
                    case Sweeper.Directions.Down:
                        currentBlockCoord.Y += -1;
                        break;
                    case Sweeper.Directions.Left:
                        currentBlockCoord.X += -1;
                        break;
                    case Sweeper.Directions.Right:
                        currentBlockCoord.X += 1;
                        break;
                }
                // Unlike Surrounding mode, the count always goes to SetCount here, so the text
                // animates even when the number is unchanged.
                SetCount(Grid.instance.CountOnLineUntil(Sweeper.Types.Red, direction, false, currentBlockCoord));
                break;
        } 
    }

    /// <summary>
    /// The on/off state and base sprite change at once, but the text changes only after the first
    /// tween ends. The text is squashed to zero height over 0.25 s, swapped, then sprung back to
    /// full size over 0.35 s, so reading Txt.text during the first 0.25 s still gives the old
    /// number.
    /// </summary>
    private void SetCount(int number)
    {
        if (number == 0)
        {
            m_SpriteOn = false;
        }
        else
        {
            m_SpriteOn = true;
        }
        LoadSprite();
        LeanTween.scale(Txt.gameObject, Vector3.one - Vector3.up, 0.25f).setEaseOutExpo().setOnComplete(
            () =>
            {
                Txt.text = number.ToString();
                LeanTween.scale(Txt.gameObject, Vector3.one, 0.35f).setEaseSpring();
            }
            );
    }

    /// <summary>
    /// Checks all eight neighbors of this block's cell, where N is Y + 1, S is Y - 1, E is X + 1
    /// and W is X - 1.
    /// </summary>
    private void SetArrows()
    {
        int x = GetComponentInParent<GridCell>().GridIndex.X;
        int y = GetComponentInParent<GridCell>().GridIndex.Y;
        ConfigureArrow(x, y + 1, "N");
        ConfigureArrow(x, y - 1, "S");
        ConfigureArrow(x + 1, y, "E");
        ConfigureArrow(x - 1, y, "W");
        ConfigureArrow(x + 1, y + 1, "NE");
        ConfigureArrow(x + 1, y - 1, "SE");
        ConfigureArrow(x - 1, y + 1, "NW");
        ConfigureArrow(x - 1, y - 1, "SW");
    }
    /// <summary>
    /// Shows the named arrow when the cell at (x, y) exists, is an ordinary cell or a portal that
    /// is not an entry, and is either not yet passed by the player or red; otherwise the arrow is
    /// hidden. Because &amp;&amp; binds tighter than ||, the portal check is one term, so a
    /// non-special cell passes whatever its IsEntry is.
    /// </summary>
    private void ConfigureArrow(int x, int y, string name)
    {
        if (Grid.instance.GetCell(x, y))
        {
            if (!Grid.instance.GetCell(x, y).IsSpecial() || Grid.instance.GetCell(x, y).Type == Sweeper.Types.Portal && !Grid.instance.GetCell(x, y).IsEntry)
            {
                if (!Grid.instance.GetCell(x, y).PlayerPassed || Grid.instance.GetCell(x, y).Type == Sweeper.Types.Red)
                {
                    AnimateArrow(name, true);
                    // A non-red cell hides this arrow once it is activated, while a red cell keeps
                    // its arrow; every call that reaches this line adds another handler.
                    if (Grid.instance.GetCell(x, y).Type != Sweeper.Types.Red)
                        Grid.instance.GetCell(x, y).Evt_Activated += () => AnimateArrow(name, false);
                    // Returning here skips the hide at the end.
                    return;
                }
            }
        }
        AnimateArrow(name, false);
    }
    private void NoArrows()
    {
        string[] dir = { "N", "NE", "NW", "E", "W", "S", "SE", "SW" };
        foreach (string s in dir)
        {
            AnimateArrow(s, false);
        }
    }
    private void AnimateArrow(string name, bool active)
    {
        // Finds the arrow by child name, so the object needs children named N, NE, NW, E, W, S, SE
        // and SW.
        GameObject go = transform.Find(name).gameObject;
        // Shown arrows grow to full size and hidden ones shrink to zero; they are never
        // deactivated.
        if(active)
            LeanTween.scale(go, Vector3.one, 0.25f).setEaseOutBack();
        else
            LeanTween.scale(go, Vector3.zero, 0.25f).setEaseInExpo();
    }
    /// <summary>
    /// In Line mode the base sprite and text position follow direction, and Up has no case, so it
    /// keeps whatever is already set. Left and Right also set the parent's Shadow child, with Left
    /// mirrored. In Surrounding mode only the lit or unlit base is chosen from m_SpriteOn.
    /// </summary>
    public override void LoadSprite()
    {
        if(CountType == CountTypes.Line)
        {
            SpriteRenderer spr = transform.Find("Base").GetComponent<SpriteRenderer>();
            Transform txt = transform.Find("Text");
            switch(direction)
            {
                case Sweeper.Directions.Down:
                    spr.sprite = Resources.Load<Sprite>("Sprites/InnerGuideTop");
                    spr.flipX = false;
                    spr.flipY = false;
                    txt.localPosition = new Vector3(0, 0, -.06f);
                    break;
                case Sweeper.Directions.Left:
                    spr.sprite = Resources.Load<Sprite>("Sprites/InnerGuideSide");
                    spr.flipX = true;
                    spr.flipY = false;
                    txt.localPosition = new Vector3(.1f, -.1f, -.06f);
                    transform.parent.Find("Shadow").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/InnerGuideSideShadow");
                    transform.parent.Find("Shadow").GetComponent<SpriteRenderer>().flipX = true;
                    break;
                case Sweeper.Directions.Right:
                    spr.sprite = Resources.Load<Sprite>("Sprites/InnerGuideSide");
                    spr.flipX = false;
                    spr.flipY = false;
                    txt.localPosition = new Vector3(-.1f, -.1f, -.06f);
                    transform.parent.Find("Shadow").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/InnerGuideSideShadow");
                    transform.parent.Find("Shadow").GetComponent<SpriteRenderer>().flipX = false;
                    break;
            }
        }
        else
        {
            SpriteRenderer spr = transform.Find("Base").GetComponent<SpriteRenderer>();
            if(m_SpriteOn)
            {
                spr.sprite = Resources.Load<Sprite>("GameSprites/GuideAreaBase");
            }
            else
            {
                spr.sprite = Resources.Load<Sprite>("GameSprites/GuideAreaBaseOff");
            }
            spr.flipX = false;
            spr.flipY = false;
        }
    }
    /// <summary>
    /// Shows zero with the unlit base and hides every arrow.
    /// </summary>
    public void ClearBlock()
    {
        SetCount(0);
        NoArrows();
    }
    /// <summary>
    /// Maps a cell next to this block's Cell to the matching arrow and runs ConfigureArrow for it;
    /// any other position, Cell itself included, throws. For example, with Cell at (3, 3) the call
    /// (4, 2) gives SE.
    /// </summary>
    public void AddArrowFromCell(int x, int y)
    {
	    if (x == Cell.GridIndex.X)
	    {
		    if (y == Cell.GridIndex.Y + 1) { ConfigureArrow(x, y, "N"); }
		    else if(y == Cell.GridIndex.Y - 1) { ConfigureArrow(x, y, "S"); }
		    else { throw new System.Exception("Seta do radial de um lugar indevido!"); }
	    }
	    else if(x == Cell.GridIndex.X + 1)
	    {
		    if(y == Cell.GridIndex.Y) { ConfigureArrow(x, y, "E"); }
		    else if(y == Cell.GridIndex.Y + 1) { ConfigureArrow(x, y, "NE"); }
		    else if(y == Cell.GridIndex.Y - 1) { ConfigureArrow(x, y, "SE"); }
		    else { throw new System.Exception("Seta do radial de um lugar indevido!"); }
	    }
	    else if(x == Cell.GridIndex.X - 1)
	    {
		    if(y == Cell.GridIndex.Y) { ConfigureArrow(x, y, "W"); }
		    else if(y == Cell.GridIndex.Y + 1) { ConfigureArrow(x, y, "NW"); }
		    else if(y == Cell.GridIndex.Y - 1) { ConfigureArrow(x, y, "SW"); }
		    else { throw new System.Exception("Seta do radial de um lugar indevido!"); }
	    }
	    else { throw new System.Exception("Seta do radial de um lugar indevido!"); }
    }
    /// <summary>
    /// Reads the number from the first TextMesh among this object's children rather than from Txt,
    /// then shows one more.
    /// </summary>
    public void IncreaseCountBy1()
    {
        TextMesh txt = gameObject.GetComponentInChildren<TextMesh>();
        int n = int.Parse(txt.text);
        SetCount(n + 1);
    }

    /// <summary>
    /// Enlarge and Shrink only fire the Animator triggers of the same names.
    /// </summary>
    public void Enlarge()
    {
        GetComponent<Animator>().SetTrigger("Enlarge");
    }

    public void Shrink()
    {
        GetComponent<Animator>().SetTrigger("Shrink");
    }
}
