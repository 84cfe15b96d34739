/*
 * Turns pointer presses on a sprite into a one-shot click flag that game code polls. Pointer down
 * plays the click sound, sets the flag and greys the sprite, and pointer up restores white.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    bool click;
    /// <summary>
    /// Returns true at most once per press, clearing the flag as it reads it.
    /// </summary>
    public bool GetClickEvent()
    {
        if (click)
        {
            click = false;
            return true;
        }
        return false;
    }

    public void OnPointerDown(PointerEventData data)
    {
        SoundCtrl.instance.PlayButtonClick();
        click = true;
        GetComponent<SpriteRenderer>().color = Color.gray;
    }

    public void OnPointerUp(PointerEventData data)
    {
        GetComponent<SpriteRenderer>().color = Color.white;
    }
}
