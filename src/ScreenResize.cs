/*
 * Keeps the canvas reference height at 1920 and sets the reference width to the screen's aspect. A
 * 1080x2160 screen gives a ratio of 2 and a width of 960. It runs on Awake and from the context
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenResize : MonoBehaviour
{

    public RectTransform rect;
    public CanvasScaler scaler;

    private float ScaledScreenWidth;

    private void Awake()
    {
        Resize();
    }

    [ContextMenu("Resize")]
    private void Resize()
    {
        float ratio = (float)Screen.height / (float) Screen.width;
        ScaledScreenWidth = 1920f / ratio;

        scaler.referenceResolution = new Vector2(ScaledScreenWidth, 1920f);
    }

}
