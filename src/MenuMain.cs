using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The Menu scene's controller: starts the app and each mode.
/// </summary>
public class MenuMain : MonoBehaviour
{
    public static MenuMain inst;

    public Text debugMsg;
    public GameObject shopMenu;

    void Awake()
    {
        inst = this;
    }

    public void LoadGame()
    {
        inst = null;
        SceneManager.LoadScene("Game");
    }

    public static int CalcBQ()
    {
        return 0;
    }
}
