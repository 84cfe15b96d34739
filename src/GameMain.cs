using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Game scene's controller: builds both stages of the round and routes input to them.
/// </summary>
public class GameMain : MonoBehaviour
{
    public static GameMain inst;

    public Camera leftCamera;
    public Camera rightCamera;
    public Text leftBottomText;
    public Text rightBottomText;
    public Transform leftButtonPos;
    public Transform rightButtonPos;
    public GameObject buttonType;
    public Sprite[] ButtonImage = new Sprite[14];
    public InputCtrl inputCtrl = new InputCtrl();
    public GameObject leftStageGO;
    public GameObject rightStageGO;
    public bool disableslowDown;

    void Awake()
    {
        inst = this;
    }

    public void ShowDesc(bool leftOrRight, string text, float time)
    {
    }

    public void HideDesc(bool leftOrRight)
    {
    }

    public void CancalSlowDown()
    {
    }

    public void OnVideoRewarded(string type, int amount)
    {
    }
}
