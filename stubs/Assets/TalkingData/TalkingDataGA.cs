// Stand-in for the TalkingData game analytics SDK: prints each call and its values, sends nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TalkingDataGA
{
    public static void OnStart(string appId, string channelId) { Debug.Log("TalkingData.OnStart " + appId + " " + channelId); }
    public static void OnEnd() { Debug.Log("TalkingData.OnEnd"); }
    /// <summary>
    /// Gives the machine name where the SDK gives its own device ID.
    /// </summary>
    public static string GetDeviceId() { return Environment.MachineName; }
    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        Debug.Log("TalkingData.OnEvent " + actionId + (null == parameters ? "" : " {" + string.Join(", ", parameters.Select(kv => kv.Key + "=" + kv.Value)) + "}"));
    }
}

public class TDGAAccount
{
    public static TDGAAccount SetAccount(string accountId)
    {
        Debug.Log("TalkingData.SetAccount " + accountId);
        return new TDGAAccount();
    }
}

public class TDGAMission
{
    public static void OnBegin(string missionId) { Debug.Log("TalkingData.Mission.OnBegin " + missionId); }
    public static void OnCompleted(string missionId) { Debug.Log("TalkingData.Mission.OnCompleted " + missionId); }
}
