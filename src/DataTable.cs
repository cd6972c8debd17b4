/*
 * Loads two text tables from Resources on first use and caches them in static fields. It hands out
 * AI names in rotating order and experience thresholds per level, picks colours for players and
 * AI, turns scores into stars, and reads or writes two lifetime counters in PlayerPrefs. The parse
 * methods are called lazily from their getters, and only while the cache is still null.
 */
using UnityEngine;
using System;
using System.IO;

public class DataTable : Singleton<DataTable>
{
    private static string[] sAllName;

    void parseNameTable()
    {
        TextAsset binAsset = Resources.Load("TextAssets/Names_Tbl", typeof(TextAsset)) as TextAsset;
        if (null == binAsset)
        {
            return;
        }
        MemoryStream stream = new MemoryStream(binAsset.bytes);

        string[] aList;
        using (StreamReader sr = new StreamReader(stream))
        {
            string allTxt = sr.ReadToEnd();
            // Each non-empty line of the text asset becomes one name, whatever its line endings.
            aList = allTxt.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        sAllName = aList;
    }

    /// <summary>
    /// -1 means no start point has been chosen yet. The first call picks a random start, and later
    /// calls walk forward through the names and wrap around.
    /// </summary>
    static int sIndexName = -1;

    public string RandomAIName()
    {
        if (null == sAllName)
        {
            this.parseNameTable();
        }
        if (null != sAllName)
        {
            int nMax = sAllName.Length;
            if (-1 == sIndexName)
            {
                sIndexName = UnityEngine.Random.Range(0, nMax);
            }
            // Example with 5 names and a start of 4: index 4 is returned and the counter becomes
            // 5, so the next call wraps it to 0 and returns index 0.
            sIndexName %= nMax;
            return sAllName[sIndexName++];
        }

        // Only reached when the name asset could not be loaded.
        return "UNKNOW";
    }

    public Color RandomPlayerColor()
    {
        // Integer Range excludes 6, so each of the six cases is equally likely.
        int which = UnityEngine.Random.Range(0, 6);
        switch (which)
        {
            case 0: return Color.cyan;
            case 1: return Color.green;
            case 2: return Color.magenta;
            case 3: return new Color32(51, 161, 201, 255);
            case 4: return new Color32(160, 32, 240, 255);
            case 5: return new Color(255.0f / 255.0f, 128.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f);
        }

        return Color.black;
    }

    public Color RandomAIColor(int id)
    {
        // Ids wrap every eight, so id 9 gets the same colour as id 1 (green).
        id = (id % 8);
        switch (id)
        {
            case 0: return Color.cyan;
            case 1: return Color.green;
            case 2: return Color.magenta;
            case 3: return Color.yellow;
            case 4: return Color.blue;
            case 5: return new Color32(51, 161, 201, 255);
            case 6: return new Color32(160, 32, 240, 255);
            case 7: return new Color(255.0f / 255.0f, 128.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f);
        }

        return Color.black;
    }

    private static int[] sLevelUpExpers;

    void parseLevelTable()
    {
        TextAsset binAsset = Resources.Load("TextAssets/LevelUp_Tbl", typeof(TextAsset)) as TextAsset;
        if (null == binAsset)
        {
            return;
        }
        MemoryStream stream = new MemoryStream(binAsset.bytes);

        string[] aList;
        using (StreamReader sr = new StreamReader(stream))
        {
            // The first line is a header and is skipped. Each later line is comma-separated, and
            // its second column is the experience value.
            sr.ReadLine();
            string allTxt = sr.ReadToEnd();
            aList = allTxt.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None);
        }

        sLevelUpExpers = new int[aList.Length];
        for (int t = 0; t < aList.Length; t++)
        {
            string line = aList[t];
            // Blank lines keep their slot at zero, so each slot index still matches its line
            // position.
            if (string.IsNullOrEmpty(line))
                continue ;

            string[] aRow = line.Split(',');
            sLevelUpExpers[t] = System.Convert.ToInt32(aRow[1]);
        }
    }

    public int GetLevelExper(int level)
    {
        if (null == sLevelUpExpers)
        {
            this.parseLevelTable();
        }

        // Level 1 reads slot 0. Levels below 1 clamp to the first slot, and levels past the table
        // clamp to the last.
        level -= 1;
        level = Mathf.Max(level, 0);
        level = Mathf.Min(level, sLevelUpExpers.Length - 1);
        return sLevelUpExpers[level];
    }

    public int GetStar(int currScore)
    {
        // The thresholds add up: 5000 gives one star, 6000 two, and 15000 or more three.
        int star = 0;
        if (currScore >= 1000)
            star++;
        if (currScore >= 6000)
            star++;
        if (currScore >= 15000)
            star++;
        return star;
    }

    public int GetTotalKilledAgentCount()
    {
        return PlayerPrefs.GetInt("TotalKilledAgentCount", 0);
    }

    public void SetTotalKilledAgentCount(int Val)
    {
        PlayerPrefs.SetInt("TotalKilledAgentCount", Val);
    }

    public int GetTotalBegunPlayCount()
    {
        return PlayerPrefs.GetInt("TotalBegunPlayCount", 0);
    }

    public void SetTotalBegunPlayCount(int Val)
    {
        PlayerPrefs.SetInt("TotalBegunPlayCount", Val);
    }
}
