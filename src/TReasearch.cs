/*
 * Plain data holders with public fields and no behaviour. Percents is a List, so each level row
 * can carry any number of values.
 */
using System.Collections.Generic;

// 单个警察的升级属性表数据
public class TReasearch_TPropertys
{
    public int ID;
    public int Count;
    public int Firsted;
    public int LevelUnlocked;
    public int[] NextUnlocked;
    public int UnitID;
    public int UnitNums;
    public int MakeUnitID;
    public int MakeUnitNums;
    public string ICON;
    public string Name;

}

// 升级概率配值表
public class TReasearch_TPercents
{
    public int Level;
    public List<int> Percents;
}
