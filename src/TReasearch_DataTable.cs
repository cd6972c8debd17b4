/*
 * Loads two comma-separated text assets from Resources into a singleton: research properties keyed
 * by ID, and per-level rows of candidate IDs. LoadAllTable parses both once, guarded by IsLoaded,
 * and TReasearch_Modifier reads PropsTable and PercentsTable from this instance.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// 科技树 属性数据表
/// </summary>
public class TReasearch_DataTable : Singleton<TReasearch_DataTable>
{
    /// <summary>
    /// Set only after both parses have run. A missing asset still counts as loaded, because each
    /// parse method returns silently and leaves its table empty.
    /// </summary>
    public bool								IsLoaded = false;

    public Dictionary<int /*ID*/, TReasearch_TPropertys>	PropsTable = new Dictionary<int, TReasearch_TPropertys>();
    public List<TReasearch_TPercents>		PercentsTable = new List<TReasearch_TPercents>();

    /// <summary>
    /// The comma separates columns, and the pipe separates several values inside one column.
    /// </summary>
    private char		_separator = ',';
    private char		_separator1 = '|';

    /// <summary>
    /// construct
    /// </summary>
    public TReasearch_DataTable()
    {

    }

    /// <summary>
    /// 解析属性表
    /// </summary>
    private void parsePropTable()
    {
        TextAsset textAsset = Resources.Load("TextAssets/ReasearchTree_Tbl", typeof(TextAsset)) as TextAsset;
        if (null == textAsset)
        {
            return;
        }

        string[] arrayText;
        MemoryStream stream = new MemoryStream(textAsset.bytes);
        // Disposing the StreamReader also closes the MemoryStream.
        using (StreamReader sr = new StreamReader(stream))
        {
            // 跳过表头
            sr.ReadLine();

            string file = sr.ReadToEnd();
            // Rows are split on either line ending, so the file reads the same on every platform.
            arrayText = file.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
        }

        for (int i = 0; i < arrayText.Length; i++)
        {
            string s = arrayText[i];
            // Blank rows, such as the one left by a trailing newline, are skipped.
            if (string.IsNullOrEmpty(s))
            {
                continue;
            }

            TReasearch_TPropertys pm = new TReasearch_TPropertys();
            // Columns: 0 ID, 1 Count, 2 Firsted, 3 LevelUnlocked, 4 pipe list of NextUnlocked IDs,
            // 5-6 UnitID and UnitNums, 7-8 MakeUnitID and MakeUnitNums, 9 ICON, 10 Name.
            // Convert.ToInt32 throws on a non-numeric cell, and a short row throws on indexing.
            string[] row = s.Split(_separator);
            pm.ID = Convert.ToInt32(row[0]);
            pm.Count = Convert.ToInt32(row[1]);
            pm.Firsted = Convert.ToInt32(row[2]);
            pm.LevelUnlocked = Convert.ToInt32(row[3]);

            pm.NextUnlocked = null;
            // A cell of "3|7" gives {3,7}; an empty cell leaves NextUnlocked null.
            if (0 < row[4].Length)
            {
                string[] sID = row[4].Split(_separator1);
                pm.NextUnlocked = new int[sID.Length];
                for (int i1 = 0; i1 < sID.Length; i1++)
                {
                    pm.NextUnlocked[i1] = Convert.ToInt32(sID[i1]);
                }
            }

            pm.UnitID = Convert.ToInt32(row[5]);
            pm.UnitNums = Convert.ToInt32(row[6]);

            pm.MakeUnitID = Convert.ToInt32(row[7]);
            pm.MakeUnitNums = Convert.ToInt32(row[8]);

            pm.ICON = row[9];
            pm.Name = row[10];

            // Dictionary.Add throws on a repeated key, so each ID may appear in only one row.
            PropsTable.Add(pm.ID, pm);
        }
    }

    /// <summary>
    /// 解析随机机率表
    /// </summary>
    private void parsePercentTable()
    {
        TextAsset textAsset = Resources.Load("TextAssets/ReasearchPercent_Tbl", typeof(TextAsset)) as TextAsset;
        if (null == textAsset)
        {
            return;
        }

        //解析
        string[] arrayText;
        MemoryStream stream = new MemoryStream(textAsset.bytes);
        using (StreamReader sr = new StreamReader(stream))
        {
            string file = sr.ReadToEnd();
            // This table has no header to skip, and rows are split only on Environment.NewLine.
            arrayText = file.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
        }

        PercentsTable.Clear();
        for (int i = 0; i < arrayText.Length; i++)
        {
            string s = arrayText[i];
            if (string.IsNullOrEmpty(s))
            {
                continue;
            }

            TReasearch_TPercents pm = new TReasearch_TPercents();

            string[] row = s.Split(_separator);
            // A row of "5,101|102|101" gives Level 5 and Percents [101,102,101]. A repeated ID
            // raises its chance of being drawn in ApplyShuffle.
            pm.Level = Convert.ToInt32(row[0]);
            pm.Percents = new List<int>();

            if (0 < row[1].Length)
            {
                string[] sID = row[1].Split(_separator1);
                for (int i1 = 0; i1 < sID.Length; i1++)
                {
                    pm.Percents.Add(Convert.ToInt32(sID[i1]));
                }
            }

            PercentsTable.Add(pm);
        }
    }

    /// <summary>
    /// Load All Table
    /// </summary>
    public void LoadAllTable()
    {
        if (!IsLoaded)
        {
            // 属性表
            parsePropTable();
            // 机率表
            parsePercentTable();
            IsLoaded = true;
        }
    }
}
