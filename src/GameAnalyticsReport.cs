/*
 * Sends game events to three analytics services, one of them Unity Analytics, through one wrapper.
 * InitReport must run first, because every reporting method returns early until it sets isInit; it
 * also logs the app open and an Enter event. SetCurrMap stores the map name that later start,
 * finish, record, replay and home reports use as event key or value. It is ignored before init, so
 * it has to be called after InitReport and before a level starts.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using System;

public class GameAnalyticsReport : Singleton<GameAnalyticsReport>
{
    static protected TDGAAccount account = null;

    protected bool isInit = false;
    protected string currMap;
    public void InitReport()
    {
        // Later calls do nothing, so SDK start-up and the open events happen once per run.
        if (!this.isInit)
        {
            this.isInit = true;

            // UMENG
            Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "GP");
            Umeng.Analytics.SetCheckDevice(false);

            TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", "GP");
            // The account is keyed on the device id the SDK reports.
            account = TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());

            this.reportUMEvent("Open_Times");
            this.doGameReport_Enter();
        }
    }

    void DestroyReport()
    {
        if (this.isInit)
        {
            TalkingDataGA.OnEnd();
        }
    }

    public void SetCurrMap(string map)
    {
        if (!this.isInit)
            return;

        currMap = map;
    }

    protected void reportUMEvent(string eve)
    {
        if (!this.isInit)
            return;

        // UMENG
        Umeng.Analytics.Event(eve);

        // TD
        TalkingDataGA.OnEvent(eve, null);

        // Unity
        Analytics.CustomEvent(eve);
    }

    /// <summary>
    /// The second argument acts as a label. It is the event value for the first service, and for
    /// the other two it becomes a dictionary key with the count 1.
    /// </summary>
    protected void reportUMEvent(string key, string eve)
    {
        if (!this.isInit)
            return;

        // UMENG
        Umeng.Analytics.Event(key, eve);

        // TD
        Dictionary<string, object> TDMap = new Dictionary<string, object>();
        TDMap.Add(eve, 1);
        TalkingDataGA.OnEvent(key, TDMap);

        // Unity
        Analytics.CustomEvent(key, TDMap);
    }

    public void doGameReport_Enter()
    {
        this.reportUMEvent("GameReport", "Enter");
    }

    public void doGameReport_Exit()
    {
        this.reportUMEvent("GameReport", "Exit");
    }

    /// <summary>
    /// The session name is "lv-" plus the count, for example "lv-4". doGameOver_Report must receive
    /// the same count so its finish calls use the same name. currMap is sent both as the value
    /// under EnterLevel and as its own event key.
    /// </summary>
    public void doGameStart_Report(int begunPlayCount)
    {
        if (!this.isInit)
            return;

        // UMENG
        Umeng.GA.StartLevel("lv-" + begunPlayCount);

        // TD
        TDGAMission.OnBegin("lv-" + begunPlayCount);

        this.reportUMEvent("GamePlay");
        this.reportUMEvent("EnterLevel", currMap);
        this.reportUMEvent(currMap, "Enter");
    }

    public void doGameVictory_Report()
    {
        if (!this.isInit)
            return;

        this.reportUMEvent("Tutorial", "Victory");
    }

    public void doGameOver_Report(int begunPlayCount, int playLevel, int KilledCount, int KilledAICount)
    {
        if (!this.isInit)
            return;

        // UMENG
        Umeng.GA.FinishLevel("lv-" + begunPlayCount);

        // TD
        TDGAMission.OnCompleted("lv-" + begunPlayCount);

        this.reportUMEvent(currMap, "Finish");
        this.reportUMEvent("FinishLevel", currMap);
        // Per-map numbers go only to the first service, as string values keyed by currMap.
        this.doReport_MapInfo(playLevel, KilledCount, KilledAICount);
    }

    public void doReport_Tutorial(int Step)
    {
        if (!this.isInit)
            return;

        this.reportUMEvent("Tutorial", string.Empty + Step);
    }

    public void doReport_OpenURL()
    {
        if (!this.isInit)
            return;

        int totalBegunPlayCount = MonoSingleton<GameManager>.Instance.thisGMode.TotalBegunPlayCount;
        this.reportUMEvent("UseOpenURL", string.Empty + totalBegunPlayCount);
    }

    public void doReport_ReasearchTree(int playLevel, string UpgradeChoose)
    {
        if (!this.isInit)
            return;

        this.reportUMEvent("ReasearchTree", UpgradeChoose);
        // The choice is sent twice, once alone and once prefixed with the level: level 3 with
        // choice X gives "3_X".
        this.reportUMEvent("ReasearchTree", string.Empty + playLevel + "_" + UpgradeChoose);
    }

    public void doReport_MapInfo(int playLevel, int KilledCount, int KilledAICount)
    {
        if (!this.isInit)
            return;

        string mapName = currMap;
        Dictionary<string, string> mapValues = new Dictionary<string, string>();
        mapValues.Add("Level", string.Empty + playLevel);
        mapValues.Add("KilledCount", string.Empty + KilledCount);
        mapValues.Add("KilledAICount", string.Empty + KilledAICount);
        Umeng.Analytics.Event(mapName, mapValues);
    }

    public void doReport_NewRecord()
    {
        if (!this.isInit)
            return;

        this.reportUMEvent("NewRecord");
        this.reportUMEvent(currMap, "NewRecord");
    }

    public void doReport_MapReplay()
    {
        if (!this.isInit)
            return;

        this.reportUMEvent(currMap, "Replay");
    }

    public void doReport_MapHome()
    {
        if (!this.isInit)
            return;

        this.reportUMEvent(currMap, "Home");
    }

    public static double ConvertDateTimeInt(System.DateTime time)
    {
        double intResult = 0;
        // ToLocalTime treats the epoch as UTC and shifts it into the local zone, so a local
        // DateTime gives seconds since the Unix epoch. The result is fractional.
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        intResult = (time - startTime).TotalSeconds;
        return intResult;
    }
}
