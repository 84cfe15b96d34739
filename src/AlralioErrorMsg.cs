/*
 * Mirrors Unity's own warnings, errors and exceptions onto the screen. While enabled it listens to
 * Application.logMessageReceived, colours each message by its type, adds it to the sibling
 * AlralioTextList and rebuilds the Text from that list every frame.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AlralioTextList))]
class AlralioErrorMsg : MonoBehaviour 
{
    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        // Unsubscribe on disable so the static event stops calling this component.
        Application.logMessageReceived -= HandleLog;
    }

    /// <summary>
    /// Plain Log and Assert messages match no branch and are not shown. Exceptions also get their
    /// stack trace on a new line.
    /// </summary>
    void HandleLog(string message, string stackTrace, LogType type)
    {
        if (type == LogType.Error)
        {
            LogMsg(message, Color.red);
        }
        else if (type == LogType.Warning)
        {
            LogMsg(message, Color.yellow);
        }
        else if (type == LogType.Exception)
        {
            LogMsg(message + "\n" + stackTrace, Color.red);
        }
    }

    public void LogMsg(string msg, Color color)
    {
        GetComponent<AlralioTextList>().Add(msg, color);
    }

    public void LogMsg(string msg)
    {
        // Unlike AlralioDebugMsg, the overload without a colour still adds the line in red.
        GetComponent<AlralioTextList>().Add(msg, Color.red);
    }

    void Update()
    {
        Text t = GetComponent<Text>();
        t.text = GetComponent<AlralioTextList>().ToRichText();
    }
}
