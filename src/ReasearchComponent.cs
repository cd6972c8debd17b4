/*
 * Holds one team's research upgrade totals in a float array indexed by casting EREASEARCH_UPGRADE
 * to int. Respawn rebuilds the array with base capture, tombstone and troop-limit values and
 * creates the modifier, which stays null until then. ModifyReasearch applies one upgrade step to
 * the matching slot, and the typed properties read slots back through Value. AttachTo and
 * DeattachFrom only set or clear the Controller reference.
 */
using UnityEngine;

public class ReasearchComponent : MonoEnhance
{
    /// <summary>
    /// 兵営に追加兵力数
    /// </summary>
    protected const float TROOPS_NUMS = 15f;
    /// <summary>
    /// 兵員数増強数
    /// </summary>
    protected const float TROOPS_FACTOR = 10f;
    /// <summary>
    /// 最大兵員数
    /// </summary>
    protected const float TROOPS_UPPER_LIMIT = 100f;
    /// <summary>
    /// 捕縛成功率の増加値
    /// </summary>
    protected const float CAPTIVE_CHANCE = 15f;
    /// <summary>
    /// 墓復活成功率の増加値
    /// </summary>
    protected const float TOMBSTONE_CHANCE = 25f;

    /// <summary>
    /// 通常のバフ情報
    /// </summary>
    protected TReasearch_Modifier currModifier = null;
    /// <summary>
    /// Every enum value used as an index must cast to below 100, or reading or writing its slot
    /// throws; until Respawn runs, all slots read 0.
    /// </summary>
    protected float[] allCachedValue = new float[100];

    // Member Methods.
    public TReasearch_Modifier Modifier { get { return currModifier; } }
    public AController Controller { get; private set; }
    /// <summary>
    /// Rolls a fresh integer in 0..99 on every read, so reading this property twice can give
    /// different answers. The higher of the 30% and 60% researches applies: with 60, about 60 of
    /// the 100 outcomes succeed.
    /// </summary>
    public bool CanBecomeFirebat { get { return Random.Range(0, 100) < Mathf.Max(allCachedValue[(int)EREASEARCH_UPGRADE.FIREBAT_CHANCE], allCachedValue[(int)EREASEARCH_UPGRADE.FIREBAT_CHANCE60]); } }

    public void AttachTo(AController thisCtl)
    {
        Controller = thisCtl;
    }
    public void DeattachFrom() { Controller = null; }
    /// <summary>
    /// Replaces the array rather than adjusting it, so upgrades taken before a respawn are lost: a
    /// troop limit raised to 45 drops back to 15. The troop-limit slot starts at TROOPS_NUMS, while
    /// TROOPS_UPPER_LIMIT only serves as its cap.
    /// </summary>
    public void Respawn()
    {
        allCachedValue = new float[100];

        for (int ii=0; ii< allCachedValue.Length; ++ii) {
            allCachedValue[ii] = 0f;
        }

         // 人記捕縛成功率
        allCachedValue[(int)EREASEARCH_UPGRADE.CAPTIVE_CHANCE] = CAPTIVE_CHANCE;
        allCachedValue[(int)EREASEARCH_UPGRADE.CAPTIVE_CHANCEx2] = CAPTIVE_CHANCE;
        allCachedValue[(int)EREASEARCH_UPGRADE.TOMBSTONE_CHANCE] = TOMBSTONE_CHANCE;
        allCachedValue[(int)EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT] = TROOPS_NUMS;

        currModifier = new TReasearch_Modifier();
        currModifier.BuildAllPropertys(string.Empty);
    }
    /// <summary>
    /// Returns the raw stored total; the int properties below truncate it, and the float ones keep
    /// fractions.
    /// </summary>
    public float Value(EREASEARCH_UPGRADE Val)
    {
        return allCachedValue[(int)Val];
    }
    /// <summary>
    /// Each call is one step, and values not listed in the switch change nothing. Most steps add a
    /// fixed amount: SOLDIER_HPUP goes 0, 10, 20 over two calls, while MARINE_HERO_HP, MEDIC_MP and
    /// GOD_MP rise by 50.
    /// </summary>
    public void ModifyReasearch(EREASEARCH_UPGRADE eRU)
    {
        switch(eRU){
            case EREASEARCH_UPGRADE.SOLDIER_HPUP:  allCachedValue[(int)eRU] += TROOPS_FACTOR; break;
            case EREASEARCH_UPGRADE.SOLDIER_ARMORUP:  allCachedValue[(int)eRU] += 1f; break;
            case EREASEARCH_UPGRADE.SOLDIER_ATTACKUP:  allCachedValue[(int)eRU] += 1f; break;
            case EREASEARCH_UPGRADE.SOLDIER_SHIELDUP:  allCachedValue[(int)eRU] += 1f; break;
            case EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT:
                {
                    // The limit grows by 10 per step and is capped at 100: from 15, nine steps reach
                    // 100 and any later step stays at 100.
                    float cached = allCachedValue[(int)eRU] + TROOPS_FACTOR;
                    cached = Mathf.Min(cached, TROOPS_UPPER_LIMIT);
                    allCachedValue[(int)eRU] = cached;
                }break;
            // Besides storing +0.5, each step tweens the main camera's orthographic size to 0.5
            // above its size at that moment, over 0.5 seconds; Camera.main is used directly, so a
            // camera tagged MainCamera must exist.
            case EREASEARCH_UPGRADE.EYE_VIEW:
                {
                    allCachedValue[(int)eRU] += 0.5f;

                    float stdOrthoSize = Camera.main.orthographicSize;
                    TweenOrthoSize.Begin(Camera.main.gameObject, 0.5f, stdOrthoSize + 0.5f);
                }
                break;
            case EREASEARCH_UPGRADE.EXPER_GAINUP:
                allCachedValue[(int)eRU] += 0.5f;
                break;
            // Both captive upgrades add 15 to the CAPTIVE_CHANCE slot, so the x2 slot keeps its
            // seed of 15: from 15, one of each gives 45.
            case EREASEARCH_UPGRADE.CAPTIVE_CHANCE:
            case EREASEARCH_UPGRADE.CAPTIVE_CHANCEx2:
                allCachedValue[(int)EREASEARCH_UPGRADE.CAPTIVE_CHANCE] += CAPTIVE_CHANCE;
                break;
            // Likewise both tombstone upgrades add 25 to one slot, so 25 becomes 50, then 75.
            case EREASEARCH_UPGRADE.TOMBSTONE_CHANCE:
            case EREASEARCH_UPGRADE.TOMBSTONE_CHANCEx2:
                allCachedValue[(int)EREASEARCH_UPGRADE.TOMBSTONE_CHANCE] += TOMBSTONE_CHANCE;
                break;
            case EREASEARCH_UPGRADE.MARINE_RANGE: allCachedValue[(int)eRU] += 1f; break;
            case EREASEARCH_UPGRADE.MARINE_HP: allCachedValue[(int)eRU] += TROOPS_FACTOR; break;
            case EREASEARCH_UPGRADE.MARINE_HERO_HP: allCachedValue[(int)eRU] += 50f; break;
            case EREASEARCH_UPGRADE.FIREBAT_HP: allCachedValue[(int)eRU] += TROOPS_FACTOR; break;
            case EREASEARCH_UPGRADE.MACHINE_HP: allCachedValue[(int)eRU] += TROOPS_FACTOR; break;
            case EREASEARCH_UPGRADE.MEDIC_MP: allCachedValue[(int)eRU] += 50f; break;
            case EREASEARCH_UPGRADE.MEDIC_REGEN: allCachedValue[(int)eRU] += 1f; break;
            case EREASEARCH_UPGRADE.MEDIC_AMOUNT: allCachedValue[(int)eRU] += 1f; break;
            // The two firebat cases assign 30 or 60 instead of adding, so buying either again
            // changes nothing.
            case EREASEARCH_UPGRADE.FIREBAT_CHANCE: allCachedValue[(int)eRU] = 30f; break;
            case EREASEARCH_UPGRADE.FIREBAT_CHANCE60: allCachedValue[(int)EREASEARCH_UPGRADE.FIREBAT_CHANCE60] = 60f; break;
            case EREASEARCH_UPGRADE.GOD_MP: allCachedValue[(int)eRU] += 50f; break;
            case EREASEARCH_UPGRADE.GOD_REGEN: allCachedValue[(int)eRU] += 1f; break;
            case EREASEARCH_UPGRADE.GOD_AMOUNT: allCachedValue[(int)eRU] += 1f; break;
        }

    }

    // Property Methods.
    public int SoldierHPUP { get { return (int)Value(EREASEARCH_UPGRADE.SOLDIER_HPUP); } }
    public int SoldierArmorUP { get { return (int)Value(EREASEARCH_UPGRADE.SOLDIER_ARMORUP); } }
    public float SoldierAttackUP { get { return Value(EREASEARCH_UPGRADE.SOLDIER_ATTACKUP); } }
    public int SoldierShieldUP { get { return (int)Value(EREASEARCH_UPGRADE.SOLDIER_SHIELDUP); } }
    /// <summary>
    /// ExperGainUP stays float so its 0.5 steps survive: three steps read 1.5, which an int cast
    /// would cut to 1.
    /// </summary>
    public float ExperGainUP { get { return Value(EREASEARCH_UPGRADE.EXPER_GAINUP); } }
    public int TroopsUpperLimit { get { return (int)Value(EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT); } }
    public int MarineUpHP { get { return (int)Value(EREASEARCH_UPGRADE.MARINE_HP); } }
    public int MarineHeroUpHP { get { return (int)Value(EREASEARCH_UPGRADE.MARINE_HERO_HP); } }
    public int FirebatUpHP { get { return (int)Value(EREASEARCH_UPGRADE.FIREBAT_HP); } }
    public int MachineUpHP { get { return (int)Value(EREASEARCH_UPGRADE.MACHINE_HP); } }
    public int MedicUpMP { get { return (int)Value(EREASEARCH_UPGRADE.MEDIC_MP); } }
    public int MedicUpRegen { get { return (int)Value(EREASEARCH_UPGRADE.MEDIC_REGEN); } }
    public int MedicUpAmount { get { return (int)Value(EREASEARCH_UPGRADE.MEDIC_AMOUNT); } }
    public int GodUpMP { get { return (int)Value(EREASEARCH_UPGRADE.GOD_MP); } }
    public int GodUpRegen { get { return (int)Value(EREASEARCH_UPGRADE.GOD_REGEN); } }
    public int GodUpAmount { get { return (int)Value(EREASEARCH_UPGRADE.GOD_AMOUNT); } }
    /// <summary>
    /// These two are typed float but pass through an int cast first, so a fractional total would
    /// lose its fraction; the steps above keep them whole.
    /// </summary>
    public float CaptiveChance { get { return (int)Value(EREASEARCH_UPGRADE.CAPTIVE_CHANCE); } }
    public float TombStoneChance { get { return (int)Value(EREASEARCH_UPGRADE.TOMBSTONE_CHANCE); } }
}
