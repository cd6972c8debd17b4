// Stand-in for the Umeng analytics SDK: prints each call and its values, sends nothing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Debug.Log("Umeng.Start " + appKey + " " + channelId); }
        public static void SetCheckDevice(bool value) { Debug.Log("Umeng.SetCheckDevice " + value); }
        public static void Event(string eventId) { Debug.Log("Umeng.Event " + eventId); }
        public static void Event(string eventId, string label) { Debug.Log("Umeng.Event " + eventId + " " + label); }
        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            Debug.Log("Umeng.Event " + eventId + " {" + string.Join(", ", attributes.Select(kv => kv.Key + "=" + kv.Value)) + "}");
        }
    }

    public class GA : Analytics
    {
        public static void StartLevel(string level) { Debug.Log("Umeng.GA.StartLevel " + level); }
        public static void FinishLevel(string level) { Debug.Log("Umeng.GA.FinishLevel " + level); }
    }
}
