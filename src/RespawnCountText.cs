using UnityEngine;

using UnityEngine.UI;

public class RespawnCountText : MonoBehaviour
{

    void OnEnable()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The count is read from PlayerPrefs each frame, so changes show at once; 0 is shown when
        // the key is missing.
        int count = PlayerPrefs.GetInt("Respawn", 0);
        GetComponent<Text>().text = count.ToString();
    }
}
