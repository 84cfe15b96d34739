/*
 * Holds pressed true from a pointer-down until the next pointer-up on this UI object; leftOrRight
 * is only stored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GoDownButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool pressed { get; private set; }
    public bool leftOrRight;

    public void OnPointerDown(PointerEventData data)
    {
        this.pressed = true;
    }

    public void OnPointerUp(PointerEventData data)
    {
        this.pressed = false;
    }
}
