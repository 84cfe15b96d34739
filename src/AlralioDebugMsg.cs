/*
 * Shows log messages in an on-screen UI Text. The last enabled instance is kept in a static field
 * so the static Log and LogError can reach it, and calls made while none is enabled are dropped.
 * Messages go into the sibling AlralioTextList, which Update renders into the Text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(AlralioTextList))]
class AlralioDebugMsg : MonoBehaviour 
{
    static AlralioDebugMsg instance = null;

    void OnEnable()
    {
        instance = this;
    }

    void OnDisable()
    {
        // Clear the static reference only if it still points here, so disabling an older instance
        // does not cut off a newer one that was enabled after it.
        if (instance == this)
        {
            instance = null;
        }
    }

    public static void Log(string s)
    {
        if (instance != null)
        {
            instance.LogMsg(s);
        }
    }

    public static void LogError(string s)
    {
        if (instance != null)
        {
            instance.LogMsg(s, Color.red);
        }
    }

    public void LogMsg(string msg, Color color)
    {
        GetComponent<AlralioTextList>().Add(msg, color);
    }

    public void LogMsg(string msg)
    {
        GetComponent<AlralioTextList>().Add(msg);
    }

    /// <summary>
    /// Rebuilds the text every frame, so lines that AlralioTextList dropped leave the screen.
    /// </summary>
    void Update()
    {
        Text t = GetComponent<Text>();
        t.text = GetComponent<AlralioTextList>().ToRichText();
    }
}
