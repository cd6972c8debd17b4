/*
 * Keeps a working copy of the research table and chooses upgrade offers for three slots.
 * BuildAllPropertys must run first, because it creates every collection. It copies PropsTable,
 * sorts IDs into the base and upgrade pools and the per-level unlock buckets, then calls
 * ApplyShuffle(1) to fill AllUplvlMap. Later, UnlockUseLevel moves a level's bucket into the
 * pools, TryRemove uses up one pick of an ID and opens its follow-ups, and ApplyShuffle refills
 * the slots.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 科研系统算法
/// </summary>
public class TReasearch_Modifier
{
    // 科技属性
    public Dictionary<int /*ID*/, TReasearch_TPropertys> AllProps;
    // 领导等级解锁
    public List<int> [] AllLevelUnlocked;
    // 等级升级ID
    public int [] AllUplvlMap;
    // 等级升级候选ID
    public List<int> AllUpProps;
    // 等价升级候选ID
    public List<int> AllBaseProps;
    // 机率候选ID
    protected List<int> AllPercents;

	/// <summary>
	/// 领导等级解锁某级的项目
	/// </summary>
    public void UnlockUseLevel(int Level)
    {
        int lvl = Level;
        // Clamped to 250, the last index of the 251-entry array; LevelUnlocked values above 250
        // were stored in that same bucket.
        lvl = Mathf.Min(lvl, 250);

        if (null != AllLevelUnlocked[lvl])
        {
            for (int i = 0; i < AllLevelUnlocked[lvl].Count; ++i)
            {
                int id = AllLevelUnlocked[lvl][i];
                TReasearch_TPropertys p = AllProps[id];
                // Entries with a positive MakeUnitID go to the base pool, and all others to the
                // upgrade pool.
                if (0 < p.MakeUnitID)
                {
                    AllBaseProps.Add(id);
                }
                else
                {
                    AllUpProps.Add(id);
                }
            }
            // Dropping the bucket means calling again for the same level adds nothing twice.
            AllLevelUnlocked[lvl].Clear();
            AllLevelUnlocked[lvl] = null;
        }
    }

	/// <summary>
	/// 升级:尝试减少等级次数
	/// </summary>
    public void TryRemove(int index, int id)
    {
        // Acts only when id is the one held in slot index, which must be 0 to 2.
        if (0 < AllUpProps.Count && id == AllUplvlMap[index])
        {
            if (0 < AllProps[id].Count)
            {
                AllProps[id].Count--;
            }

            // Follow-up IDs join the upgrade pool once. Clearing NextUnlocked keeps later picks of
            // the same ID from adding them again.
            if (null != AllProps[id].NextUnlocked)
            {
                for (int i = 0; i < AllProps[id].NextUnlocked.Length; i++)
                {
                    int idNext = AllProps[id].NextUnlocked[i];
                    AllUpProps.Add(idNext);
                }
                AllProps[id].NextUnlocked = null;
            }

            // An ID whose count reaches zero leaves both pools.
            if (0 == AllProps[id].Count)
            {
                AllUpProps.Remove(id);
                if (AllBaseProps.Contains(id))
                {
                    AllBaseProps.Remove(id);
                }
            }
        }
    }

	/// <summary>
	/// 升级 机率算法
	/// </summary>
    public void ApplyShuffle(int Level)
    {
        // Looks for the row just below the first table Level above the player's. With levels
        // 1,5,10 and player level 7, i=2 stops and row 1 (level 5) is used; from level 10 on, the
        // last row.
        int ntable = Singleton<TReasearch_DataTable>.Instance.PercentsTable.Count;
        int ncjubge = ntable - 1;
        for (int i = 0; i < ntable; ++i)
        {
            if (Level < Singleton<TReasearch_DataTable>.Instance.PercentsTable[i].Level)
            {
                ncjubge = Mathf.Max(0, i - 1);
                break;
            }
        }

        // An empty percent table leaves ncjubge at -1, so AllPercents keeps its earlier contents.
        if (0 <= ncjubge)
        {
            AllPercents.Clear();
            AllPercents.AddRange(Singleton<TReasearch_DataTable>.Instance.PercentsTable[ncjubge].Percents);
        }

        // 机率升级
        if (3 < AllPercents.Count)
        {
            // Every copy of a drawn ID is removed, so the three slots receive different IDs. With
            // three or fewer entries, the slots keep their previous values.
            for (int i = 0; i < 3 && 0 < AllPercents.Count; ++i)
            {
                // 洗牌
                MathUtility.RandomShuffle(ref AllPercents);

                // 取出第一个
                int id = AllPercents[0];
                AllUplvlMap[i] = id;

                // 删除所有
                AllPercents.RemoveAll(ic => { return (id == ic); });
            }
        }

        // 等价升级
        if (0 < AllBaseProps.Count)
        {
            // 洗牌
            MathUtility.RandomShuffle(ref AllBaseProps);
            // 取出第一个
            int r = UnityEngine.Random.Range(0, 3);
            // One random slot from 0 to 2 is overwritten with a base-pool ID; Random.Range with
            // ints excludes the upper bound.
            AllUplvlMap[r] = AllBaseProps[0];
        }
    }

    /// <summary>
    /// 第一次加载属性表
    /// </summary>
    public void BuildAllPropertys(string key)
    {
        AllProps = new Dictionary<int, TReasearch_TPropertys>();
        // Level buckets cover indices 0 to 250, and AllUplvlMap holds the three offer slots.
        AllLevelUnlocked = new List<int>[251];
        AllUplvlMap = new int[3];

        AllUpProps = new List<int>();
        AllBaseProps = new List<int>();
        AllPercents = new List<int>();

        Dictionary<int, TReasearch_TPropertys> allSrc = Singleton<TReasearch_DataTable>.Instance.PropsTable;
        foreach(var kvp in allSrc)
        {
            // Each entry is a new object, so changes to Count and NextUnlocked in TryRemove leave
            // the shared table untouched.
            TReasearch_TPropertys prop = new TReasearch_TPropertys();
            prop.ID = kvp.Value.ID;
            prop.Count = kvp.Value.Count;
            prop.Firsted = kvp.Value.Firsted;
            // IDs marked Firsted are offered from the start, with IDs under 100 going to the base
            // pool and the rest to the upgrade pool.
            if (0 < prop.Firsted)
            {
                if (100 > prop.ID)
                {
                    AllBaseProps.Add(prop.ID);
                }
                else
                {
                    AllUpProps.Add(prop.ID);
                }
            }
            prop.LevelUnlocked = kvp.Value.LevelUnlocked;
            if (0 < prop.LevelUnlocked)
            {
                int lvl = Mathf.Min(prop.LevelUnlocked, 250);
                if (null == AllLevelUnlocked[lvl])
                {
                    AllLevelUnlocked[lvl] = new List<int>();
                }
                // The Contains check keeps a bucket free of duplicate IDs.
                if (!AllLevelUnlocked[lvl].Contains(prop.ID))
                {
                    AllLevelUnlocked[lvl].Add(prop.ID);
                }
            }

            prop.NextUnlocked = null;
            if (null != kvp.Value.NextUnlocked)
            {
                prop.NextUnlocked = new int[kvp.Value.NextUnlocked.Length];
                for (int i = 0; i < prop.NextUnlocked.Length; ++i)
                {
                    prop.NextUnlocked[i] = kvp.Value.NextUnlocked[i];
                }
            }
            prop.MakeUnitID = kvp.Value.MakeUnitID;
            prop.MakeUnitNums = kvp.Value.MakeUnitNums;
            prop.ICON = kvp.Value.ICON;

            AllProps.Add(prop.ID, prop);
        }

        // 机率升级
        ApplyShuffle(1);
    }
}
