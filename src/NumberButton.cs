/*
 * Keypad button whose GameObject name picks its action: a leading digit is sent to
 * StageNumber.Input (a name starting with "7" sends 7), "C" clears and "E" enters. The sprite
 * turns grey while held and white on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NumberButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public StageNumber stage;
    public void OnPointerDown(PointerEventData data)
    {
        SoundCtrl.instance.PlayButtonClick();
        if (name[0] >= '0' && name[0] <= '9')
        {
            stage.Input(name[0] - '0');
        }
        else if (name[0] == 'C')
        {
            stage.InputClear();
        }
        else if (name[0] == 'E')
        {
            stage.InputEnter();
        }
        GetComponent<SpriteRenderer>().color = Color.grey;
    }
    public void OnPointerUp(PointerEventData data)
    {
        GetComponent<SpriteRenderer>().color = Color.white;
    }
}
