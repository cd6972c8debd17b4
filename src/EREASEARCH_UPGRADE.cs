/// <summary>
/// Research IDs of ReasearchTree_Tbl, numbered from 1 (0 means none) and kept below 100 because
/// each indexes ReasearchComponent's 100 slots. 5, TROOPS_UPPER_LIMIT, is the research the local
/// player is given every 5 levels.
/// </summary>
public enum EREASEARCH_UPGRADE
{
    SOLDIER_HPUP = 1,
    SOLDIER_ARMORUP = 2,
    SOLDIER_ATTACKUP = 3,
    SOLDIER_SHIELDUP = 4,
    TROOPS_UPPER_LIMIT = 5,
    EYE_VIEW = 6,
    EXPER_GAINUP = 7,
    CAPTIVE_CHANCE = 8,
    CAPTIVE_CHANCEx2 = 9,
    TOMBSTONE_CHANCE = 10,
    TOMBSTONE_CHANCEx2 = 11,
    MARINE_RANGE = 12,
    MARINE_HP = 13,
    MARINE_HERO_HP = 14,
    FIREBAT_HP = 15,
    MACHINE_HP = 16,
    MEDIC_MP = 17,
    MEDIC_REGEN = 18,
    MEDIC_AMOUNT = 19,
    FIREBAT_CHANCE = 20,
    FIREBAT_CHANCE60 = 21,
    GOD_MP = 22,
    GOD_REGEN = 23,
    GOD_AMOUNT = 24,
}
