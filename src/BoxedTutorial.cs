/*
 * Animates a tutorial panel made of a header, a box and an OK button, and pages through tutorial
 * nodes. Start records each element's resting height, and Hide and Show build their targets from
 * those heights. The arrow buttons step Page within 1 to NoPages, and UpdatePage lights the node
 * whose name carries that number.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxedTutorial : MonoBehaviour
{
    public RectTransform Header;
    public RectTransform Box;
    public RectTransform BtOK;

    public float AnimTime;

    [Space]
    public Transform Nodes;
    //Pagination node
    public Button BtLeft;
    public Button BtRight;

    public int Page;
    public int NoPages;

    /// <summary>
    /// Resting y positions read in Start; Hide and Show rely on Start having run first.
    /// </summary>
    float HeaderHeight;
    float BoxHeight;
    float BtHeight;

    // Use this for initialization
    void Start ()
    {
        HeaderHeight = Header.anchoredPosition3D.y;
        BoxHeight = Box.anchoredPosition3D.y;
        BtHeight = BtOK.anchoredPosition3D.y;

        BtLeft.onClick.AddListener(() =>
        {
            // Clamped to 1 through NoPages: on page 1 the left button leaves Page at 1.
            Page = Mathf.Max(Page - 1, 1);
            UpdatePage();
        });
        BtRight.onClick.AddListener(() =>
        {
            Page = Mathf.Min(Page + 1, NoPages);
            UpdatePage();
        });

        UpdatePage();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Space hides the panel and Return shows it.
        if (Input.GetKeyDown(KeyCode.Space))
            Hide();
        if (Input.GetKeyDown(KeyCode.Return))
            Show();
    }

    public void Hide()
    {
        LeanTween.move(Header, Vector3.up * HeaderHeight + Vector3.left * 2000f, AnimTime).setEaseInBack();
        LeanTween.move(Box, Vector3.up * BoxHeight + Vector3.right * 2000f, AnimTime).setEaseInBack();
        // After sliding down 1920 units, the button is put back at its resting height but scaled
        // to zero, so Show only has to grow it.
        LeanTween.move(BtOK, Vector3.down * 1920f, AnimTime).setEaseInBack().setOnComplete(() =>
        {
            BtOK.anchoredPosition3D = Vector3.up * BtHeight;
            BtOK.localScale = Vector3.zero;
        });
    }

    public void Show()
    {
        // Header and box return to x = 0 at their recorded heights.
        LeanTween.move(Header, Vector3.up * HeaderHeight, AnimTime).setEaseOutBack();
        LeanTween.move(Box, Vector3.up * BoxHeight, AnimTime).setEaseOutBack();
        // The button grows only after the panel has had AnimTime to arrive.
        LeanTween.delayedCall(AnimTime, () =>
        {
            LeanTween.scale(BtOK, Vector3.one, AnimTime).setEaseSpring();
        });
    }

    void UpdatePage()
    {
        foreach (Transform node in Nodes)
        {
            // Matches a name such as Node (3) when Page is 3; every other node's first child is
            // hidden.
            if(node.name.Equals("Node (" + Page + ")"))
            {
                node.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                node.GetChild(0).gameObject.SetActive(false);
            }
                
        }
    }
}
