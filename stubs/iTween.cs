// Stand-in for the iTween tweening library: a tween lands on its target at once (no animation is drawn here).
using System.Collections;
using UnityEngine;

public class iTween
{
    public enum EaseType
    {
        linear,
        spring,
        easeInOutBack,
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong,
    }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            h[args[i]] = args[i + 1];
        return h;
    }

    /// <summary>Puts the object at the tween's "position" (local when "isLocal" is true).</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (!(args["position"] is Vector3 p))
            return;
        if (args["isLocal"] is bool local && local)
            target.transform.localPosition = p;
        else
            target.transform.position = p;
    }

    /// <summary>A looping pulse ends where it started, so the scale is left as it is.</summary>
    public static void ScaleBy(GameObject target, Hashtable args)
    {
    }

    public static void Stop(GameObject target)
    {
    }
}
