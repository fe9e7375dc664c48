/*
 * Shows a count as a lamp and a TextMesh. SetCount turns the lamp on for a positive value,
 * squashes the text flat, swaps the number, then springs the text back. SetCountAnimated enlarges
 * the object with a glow, waits for its tweens, sets the count, then shrinks it. The glow is white
 * at zero and red above zero.
 */
using UnityEngine;
using System.Collections;
using System;

public class TextSelector : MonoBehaviour
{

    [ReadOnly]
    public Sweeper.Types TextColor = Sweeper.Types.Red;
    public SpriteRenderer Lamp;
    public TextMesh Txt;
    public SpriteRenderer WhiteGlow, RedGlow;

    public bool CountUntilBlock = true;
    private bool m_SpriteOn = false;

    private int m_Count = 0;

    public void SetCount(int value)
    {
        // An unchanged value returns early, with no tween and no sprite reload.
        if (m_Count == value) return;

        // Update condition 
        if (value == 0)
        {
            // A negative value leaves the lamp state as it was.
            m_SpriteOn = false;
        }
        else if (value > 0)
        {
            m_SpriteOn = true;
        }

        // Update appearance
        Lamp.sprite = Resources.Load<Sprite>("GameSprites/" + (m_SpriteOn ? "Lamp_On" : "Lamp_Off"));

        // Animate shrink, change text and animate enlarge
        LeanTween.scale(Txt.gameObject, Vector3.one - Vector3.up, 0.25f)
                .setEaseOutExpo()
                .setOnComplete(
                delegate
                {
                    // The number changes only after the text is squashed to scale (1, 0, 1), so
                    // the swap is hidden.
                    Txt.text = value + "";
                    LeanTween.scale(Txt.gameObject, Vector3.one, 0.35f)
                                .setEaseSpring();
                });
        

        // Update class
        m_Count = value;
    }

    public IEnumerator SetCountAnimated(int value)
    {

        // The enlarge animation tweens this object; the loop below waits at least one frame and
        // until the tween ends.
        AnimEnlarge(null);

        // Let animation be complete before switching
        do
        {
            // The do-while always waits at least one frame, then keeps waiting while this object
            // has an active tween.
            yield return null;
        } while (LeanTween.isTweening(gameObject));

        SetCount(value);

        AnimShrink(null);
    }

    public void IncreaseCount()
    {
        // Goes through SetCount, so increments animate too.
        SetCount(m_Count + 1);
    }
    

    public void AnimEnlarge(System.Action act = null)
    {
        LeanTween.scale(gameObject, Vector3.one * 1.2f, 0.2f)
            .setEaseOutBack()
            .setOnComplete(act);

        // Uses the count before any update. In SetCountAnimated going from 0 to 1, the enlarge
        // shows the white glow and the shrink starts from the red one.
        LeanTween.color(WhiteGlow.gameObject, m_Count == 0 ? Color.white : new Color(1, 1, 1, 0), 0.16f);
        LeanTween.color(RedGlow.gameObject, m_Count > 0 ? Color.white : new Color(1, 1, 1, 0), 0.16f);
    }

    public void AnimShrink(System.Action act = null)
    {
        // Glow colours are set at once, then both fade to transparent over 0.16 s.
        WhiteGlow.color = (m_Count == 0 ? Color.white : new Color(1, 1, 1, 0));
        RedGlow.color = (m_Count > 0 ? Color.white : new Color(1, 1, 1, 0));

        LeanTween.color(WhiteGlow.gameObject, new Color(1, 1, 1, 0),0.16f);
        LeanTween.color(RedGlow.gameObject, new Color(1, 1, 1, 0),0.16f);

        LeanTween.scale(gameObject, Vector3.one, 0.2f)
            .setEaseInSine()
            .setOnComplete(act);
    }

}
