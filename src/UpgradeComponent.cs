using UnityEngine;

/// <summary>
/// Experience and level of a controller. Levels start at 1; each needs the experience that
/// DataTable.GetLevelExper reads from LevelUp_Tbl, and MaxLevel caps them.
/// </summary>
public class UpgradeComponent : MonoEnhance
{
    public delegate void ENotify_UpgradeLevel(AController thisCtl, int oldValue, int newValue);
    public delegate void ENotify_LevelUpdate(AController thisCtl, int value);
    public delegate void ENotify_ExpersChanged(AController thisCtl, int value, int maxValue);
    public event ENotify_UpgradeLevel OnNotify_UpgradeLevel;
    public event ENotify_LevelUpdate OnNotify_LevelUpdate;
    public event ENotify_ExpersChanged OnNotify_ExpersChanged;

    protected int currentLevel = 1;
    protected float currentExper;

    public AController Controller { get; private set; }
    public int MaxLevel { get; set; }
    public int CurrentLevel { get { return currentLevel; } }
    public int CurrentExper { get { return (int)currentExper; } }
    public int NeedExper { get { return Singleton<DataTable>.Instance.GetLevelExper(currentLevel); } }
    public bool IsUpperLimit { get { return currentLevel >= MaxLevel; } }

    public UpgradeComponent()
    {
        MaxLevel = GlobalConst.MAX_LEVELS;
    }

    public void AttachTo(AController thisCtl)
    {
        Controller = thisCtl;
    }
    public void DeattachFrom() { Controller = null; }
    public void Respawn()
    {
        currentLevel = 1;
        currentExper = 0f;
        notifyLevel(currentLevel);
    }

    /// <summary>
    /// Adds experience and gains every level it pays for; at MaxLevel experience stops counting.
    /// </summary>
    public void AddExprs(float amount)
    {
        if (IsUpperLimit)
        {
            return;
        }
        int oldLevel = currentLevel;
        currentExper += amount;
        while (!IsUpperLimit && 0 < NeedExper && currentExper >= NeedExper)
        {
            currentExper -= NeedExper;
            currentLevel++;
        }
        if (IsUpperLimit)
        {
            currentExper = 0f;
        }
        notifyLevel(oldLevel);
    }

    /// <summary>
    /// Gains exactly count levels (fewer at MaxLevel); the experience toward the next is kept.
    /// </summary>
    public void AddLevels(int count = 1)
    {
        int oldLevel = currentLevel;
        currentLevel = Mathf.Min(currentLevel + count, MaxLevel);
        notifyLevel(oldLevel);
    }

    protected void notifyLevel(int oldLevel)
    {
        if (oldLevel != currentLevel && null != OnNotify_UpgradeLevel)
        {
            OnNotify_UpgradeLevel(Controller, oldLevel, currentLevel);
        }
        if (null != OnNotify_LevelUpdate)
        {
            OnNotify_LevelUpdate(Controller, currentLevel);
        }
        if (null != OnNotify_ExpersChanged)
        {
            OnNotify_ExpersChanged(Controller, CurrentExper, NeedExper);
        }
    }
}
