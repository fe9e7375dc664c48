/*
 * At Start, wires this object's Button click to CallMethod on the ButtonMenu of its first child.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMethod : MonoBehaviour
{
    private ButtonMenu butt;
    private void Start()
    {
        butt = transform.GetChild(0).GetComponent<ButtonMenu>();
        GetComponent<Button>().onClick.AddListener(butt.CallMethod);
    }
}
