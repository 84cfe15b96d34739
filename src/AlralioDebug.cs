/*
 * Sends each message to the on-screen message list and to Unity's console.
 */
using UnityEngine;
class AlralioDebug
{
    public static void Log(string s)
    {
        AlralioDebugMsg.Log(s);
        Debug.Log(s);
    }
}
