/*
 * Picks research upgrades for an AI controller each time its upgrade level rises. AttachTo caches
 * the controller's upgrade and research components and subscribes to level changes; DeattachFrom
 * unsubscribes and clears them, so the two must be paired. Respawn fetches this controller's
 * school list from AIUpgradeManager. For each level gained, a cheat upgrade from the manager comes
 * first, then the school list's entry for that level if it is among the offered choices, and
 * otherwise the first acceptable offered choice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AIUpgradeComponent : MonoEnhance {
    public AIController Controller {
        get; private set;
    }

    protected UpgradeComponent upgradeComp;
    protected ReasearchComponent reasearchComp;
    protected List<EREASEARCH_UPGRADE> SchoolUpgrade;


    public void AttachTo(AIController thisCtl) {
        this.Controller = thisCtl;
        this.upgradeComp = thisCtl.UpgradeComp;
        this.reasearchComp = thisCtl.ReasearchComp;

        this.upgradeComp.OnNotify_UpgradeLevel += OnNotify_UpgradeLevel;
    }
    public void DeattachFrom() {
        this.upgradeComp.OnNotify_UpgradeLevel -= OnNotify_UpgradeLevel;
        this.reasearchComp = null;
        this.upgradeComp = null;
        this.Controller = null;
    }
    public void Respawn() {
        this.SchoolUpgrade = MonoSingleton<AIUpgradeManager>.Instance.GetSchoolUpgrade(this.Controller);
    }
    protected void OnNotify_UpgradeLevel(AController thisCtl, int oldValue, int newValue) {
        // Every level between old and new gets a choice, so going from 2 to 5 makes choices for 3,
        // 4 and 5 in that order.
        for(int lvl = oldValue + 1; lvl <= newValue; ++lvl) {
            if(this.doChooseCheatUpgrade(lvl)) {
                // Cheat Upgrade
            }
            else if(this.doChooseSchoolUpgrade(lvl)) {
                //School Upgrade
            }
            else {
                // Random Upgrade
                this.doChooseOneUpgrade(lvl);
            }
        }
    }
    protected bool doChooseCheatUpgrade(int currLevel) {
        int cheatID = MonoSingleton<AIUpgradeManager>.Instance.GetCheatUpgrade(currLevel);
        // A cheat ID of zero or less means no cheat at this level; otherwise the level counts as
        // handled, though only an AIRobot controller gets the research.
        if(0 >= cheatID) {
            return false;
        }
        TReasearch_TPropertys tReasearch = Singleton<TReasearch_DataTable>.Instance.PropsTable[cheatID];
        AIRobot aiRobot = Controller as AIRobot;
        if(null != aiRobot) {
            aiRobot.DoCheatResearch(cheatID, tReasearch.UnitID, tReasearch.UnitNums, tReasearch.MakeUnitID, tReasearch.MakeUnitNums);
        }
        return true;
    }
    protected bool doChooseSchoolUpgrade(int currLevel) {
        // The school list is indexed by level minus one, so level 1 reads entry 0; levels past its
        // end fall through.
        if(null != this.SchoolUpgrade && 0 < currLevel && currLevel <= this.SchoolUpgrade.Count) {
            TReasearch_Modifier modifier = this.reasearchComp.Modifier;
            int schoolUp = (int)this.SchoolUpgrade[currLevel - 1];
            // The modifier offers three slots, and -1 marks an empty one.
            for(int i = 0; i < 3; ++i) {
                int randomID = modifier.AllUplvlMap[i];
                if(-1 == randomID) {
                    continue;
                }
                if(schoolUp == randomID) {
                    this.doResearchUpgrade(currLevel, i, randomID);
                    return true;
                }
            }
        }
        return false;
    }
    protected void doChooseOneUpgrade(int currLvl) {
        TReasearch_Modifier modifier = reasearchComp.Modifier;
        for(int i = 0; i < 3; ++i) {
            int randomID = modifier.AllUplvlMap[i];
            if(-1 == randomID) {
                continue;
            }
            // Property ID 5 is skipped by this fallback, so it is picked only through the school
            // list.
            if(5 == randomID) {
                continue;
            }
            doResearchUpgrade(currLvl, i, randomID);
            break;
        }
    }
    protected void doResearchUpgrade(int currLvl, int i, int propID) {
        TReasearch_Modifier modifier = reasearchComp.Modifier;
        // Removes the chosen option and reshuffles for this level before the research is applied.
        modifier.TryRemove(i, propID);
        modifier.ApplyShuffle(currLvl);

        TReasearch_TPropertys tReasearch = Singleton<TReasearch_DataTable>.Instance.PropsTable[propID];
        Controller.DoResearch(propID, tReasearch.UnitID, tReasearch.UnitNums, tReasearch.MakeUnitID, tReasearch.MakeUnitNums);
    }
}
