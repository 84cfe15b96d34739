using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Base of the channel tests: what the plugins log, hand to Java and give Umeng is kept from a fresh start.
    /// </summary>
    public abstract class ChannelTest : Fresh
    {
        static readonly List<string> logged = new List<string>();

        static ChannelTest()
        {
            Application.logMessageReceived += (text, stack, type) => logged.Add(text);
        }

        protected ChannelTest()
        {
            logged.Clear();
            AndroidJavaObject.calls.Clear();
            Umeng.Analytics.events.Clear();
        }

        /// <summary>How many logged lines start with the text.</summary>
        protected static int Logged(string start)
        {
            return logged.Count(line => line.StartsWith(start));
        }

        /// <summary>The Menu scene as the player registers it, started with the shipped channel config.</summary>
        protected static MenuMain StartMenu()
        {
            Engine.RegisterScene("Menu", typeof(MenuMain), typeof(SoundCtrl));
            Engine.LoadScene("Menu");
            Engine.Step(1f / 30);
            return MenuMain.inst;
        }
    }
}
