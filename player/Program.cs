/*
 * Drives the game from standard input with no player present. It sets the screen size, the data
 * folder and an optional config URL from the environment, registers the three scenes with the
 * behaviours each holds, and loads Menu. It then reads one command per line until "quit", end of
 * input or a quit request. Each command injects input (a tap, a drag, a UI press or click, a
 * public method call or a collision) and then advances the engine by whole frames of Step. A
 * failing command prints its message after "! " and the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part (screen, data folder, scenes, frames, input) and plays the game from typed commands.
/// </summary>
public static class Program
{
    /// <summary>
    /// Frame length for every engine advance below. A tap runs 3 of these frames and a drag runs
    /// 13.
    /// </summary>
    const float Step = 1f / 30;

    public static int Main(string[] args)
    {
        Screen.width = 1920;
        Screen.height = 1080;
        // A non-empty GAME_DATA_PATH replaces the data folder; otherwise a folder under the user's
        // local application data is used.
        string data = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        if (string.IsNullOrEmpty(data))
            data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "split-screen-game");
        Application.persistentDataPath = data;
        // The config URL is overridden only when the variable is set and non-empty.
        string conf = Environment.GetEnvironmentVariable("GAME_CONFIG_URL");
        if (!string.IsNullOrEmpty(conf))
            GarbageCtrl.confUrl = conf;

        // Each scene lists the behaviour types it holds; the tuple entries give a type together
        // with a name.
        Engine.RegisterScene("Menu", typeof(MenuMain), typeof(SoundCtrl), (typeof(AlralioDebugMsg), "DebugMsg"), (typeof(AlralioErrorMsg), "ErrorMsg"), typeof(DianXinSpecialButton));
        Engine.RegisterScene("Game", typeof(GameMain), typeof(SoundCtrl), (typeof(AlralioDebugMsg), "DebugMsg"), (typeof(AlralioErrorMsg), "ErrorMsg"), typeof(DianXinSpecialButton));
        Engine.RegisterScene("FreeSelect", typeof(FreeSelectMain), typeof(FreeLevelShowMenu), typeof(FreeLevelSelectMenu), typeof(FreeStageSelectMenu), typeof(SoundCtrl), (typeof(AlralioDebugMsg), "DebugMsg"), (typeof(AlralioErrorMsg), "ErrorMsg"));
        // The scenes' SoundCtrl holds one blank music clip, where the scene would hold the game's music.
        Prefabs.Blank(typeof(SoundCtrl)).GetComponent<SoundCtrl>().bgmClip = new[] { new AudioClip() };
        // Menu is loaded first because MenuMain's Awake is where the plugins are set up.
        Engine.LoadScene("Menu");

        string line;
        // The assignment inside the condition reads the next line; null means the input has ended.
        while (!Application.isQuitRequested && (line = Console.ReadLine()) != null)
        {
            // Splitting on spaces with empty entries dropped means "tap  10   20" gives three
            // words. Blank lines and lines starting with # are skipped.
            string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#"))
                continue;
            if (w[0] == "quit")
                break;
            // A missing argument, a number that won't parse or an unknown object name throws here,
            // so one bad line does not end the run.
            try
            {
                Run(w);
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
        }
        Engine.Quit();
        return 0;
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "wait":
                // Advances the engine by the given amount, one Step at a time.
                Engine.Run(F(w[1]), Step);
                break;
            case "tap":
                // The extra frames after the tap give the game time to handle it.
                Input.Tap(F(w[1]), F(w[2]));
                Engine.Run(3 * Step, Step);
                break;
            case "drag":
                // Drags from (x1, y1) to (x2, y2) with 10 as the last argument, then runs 13
                // frames, three more than that.
                Input.Drag(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])), 10);
                Engine.Run(13 * Step, Step);
                break;
            case "press":
                // Press, release and click go to the named active object through the event system,
                // followed by one frame.
                EventSystem.Press(Find(w[1]));
                Engine.Step(Step);
                break;
            case "release":
                EventSystem.Release(Find(w[1]));
                Engine.Step(Step);
                break;
            case "click":
                EventSystem.Click(Find(w[1]));
                Engine.Step(Step);
                break;
            case "call":
                // Word 3 is the method name and the rest are its arguments; w[3..] is empty when
                // only three words are given.
                Call(Find(w[1]), w[2], w[3..]);
                Engine.Step(Step);
                break;
            case "collide":
                Engine.Collide(Find(w[1]), Find(w[2]));
                Engine.Step(Step);
                break;
            case "show":
                // Prints every Text with non-empty content, showing line breaks as " / ", and then
                // the current scene name.
                foreach (Text t in (Text[])UnityEngine.Object.FindObjectsOfType(typeof(Text)))
                    if (t.text.Length > 0)
                        Console.WriteLine(t.name + ": " + t.text.Replace("\n", " / "));
                Console.WriteLine("scene: " + Engine.sceneName);
                break;
            default:
                Console.WriteLine("! unknown command " + w[0] + " (wait, tap, drag, press, release, click, call, collide, show, quit)");
                break;
        }
    }

    /// <summary>
    /// Invariant culture means "0.5" parses the same on every machine locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

    static GameObject Find(string name)
    {
        // GameObject.Find only finds active objects, which is what the error message says.
        GameObject go = GameObject.Find(name);
        if (go == null)
            throw new ArgumentException("no active object named " + name);
        return go;
    }

    /// <summary>Runs a public method of a behaviour on the object, as a button wired in the scene would.</summary>
    static void Call(GameObject go, string method, string[] args)
    {
        // The first method found with a matching name and parameter count is called, searching
        // components in GetComponents order. Enum arguments are parsed by member name; any other
        // argument goes through Convert.ChangeType, so "call X OnClickLevel 3" passes the int 3.
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name != method || ps.Length != args.Length)
                    continue;
                object[] values = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                {
                    Type t = ps[i].ParameterType;
                    values[i] = t.IsEnum ? Enum.Parse(t, args[i]) : Convert.ChangeType(args[i], t, System.Globalization.CultureInfo.InvariantCulture);
                }
                m.Invoke(mb, values);
                return;
            }
        // Reached only when no component has a public method with that name and argument count.
        throw new ArgumentException(go.name + " has no public " + method + " taking " + args.Length + " argument(s)");
    }
}
