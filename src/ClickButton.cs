using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Latches a press until polled; GetClickEvent returns true once per press and then resets.
/// </summary>
public class ClickButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    bool click;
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
        // The click sound is played twice on every press.
        SoundCtrl.instance.PlayButtonClick();
        click = true;
        GetComponent<SpriteRenderer>().color = Color.gray;
        SoundCtrl.instance.PlayButtonClick();
    }

    public void OnPointerUp(PointerEventData data)
    {
        GetComponent<SpriteRenderer>().color = Color.white;
    }
}
