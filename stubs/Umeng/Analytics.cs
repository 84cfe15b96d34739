// Stand-in for the Umeng analytics SDK: it keeps the events it is given in a list, nothing is sent.
using System.Collections.Generic;

namespace Umeng
{
    public class Analytics
    {
        /// <summary>Every call received, as "Method arg…", in order.</summary>
        public static readonly List<string> events = new List<string>();

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { events.Add("Start " + appKey + " " + channelId); }
        public static void SetLogEnabled(bool value) { }
    }

    public class GA : Analytics
    {
        public enum PaySource
        {
            AppStore = 1,
        }

        public static void StartLevel(string level) { events.Add("StartLevel " + level); }
        public static void FinishLevel(string level) { events.Add("FinishLevel " + level); }
        public static void FailLevel(string level) { events.Add("FailLevel " + level); }
        public static void SetUserLevel(int level) { events.Add("SetUserLevel " + level); }
        public static void Pay(double cash, PaySource source, string item, int amount, double price)
        {
            events.Add("Pay " + item + " " + amount + " " + price);
        }
    }
}
