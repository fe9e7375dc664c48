using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuLevelSelect : MonoBehaviour
{


    public Animator Anim;
    public Button Butt;

    private bool m_StateOpen = false;

    // Use this for initialization
    private void Start()
    {
        // Animator frozen at speed 0 so the Open trigger holds the open pose without playing until
        // the first click.
        Anim.speed = 0f;
        Anim.SetTrigger("Open");

        bool first = true;

        Butt.onClick.AddListener(
            delegate
            {
                Anim.speed = 1f;
                if (m_StateOpen)
                {
                    Anim.SetTrigger("Close");
                    m_StateOpen = false;
                }
                else
                {
                    // On the first time, dont need the open animation because the menu starts open just so animations can be cool
                    if (!first) Anim.SetTrigger("Open");
                    m_StateOpen = true;
                    first = false;
                }
            }
        );
    }
}
