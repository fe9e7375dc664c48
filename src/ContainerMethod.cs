/*
 * Declares a ButtonMenu subclass that adds nothing beyond an empty parameterless constructor.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ContainerMethod : ButtonMenu
{
    public ContainerMethod()
    {
    }
}
