/*
 * Gives AI players upgrade picks from two tables filled in the inspector. SchoolUpgrade holds
 * whole upgrade lists, and one is picked at random per call. CheatUpgrade maps a level to a
 * favoured upgrade plus alternatives.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIUpgradeManager : MonoSingleton<AIUpgradeManager>
{
    [System.Serializable]
    public class TSchoolList
    {
        public List<EREASEARCH_UPGRADE> Elems;
    }
    [System.Serializable]
    public class TSchoolElems
    {
        public int Level;
        public EREASEARCH_UPGRADE  Priority;
        public EREASEARCH_UPGRADE[]  Upgrades;
    }

    public TSchoolList[] SchoolUpgrade;
    public TSchoolElems[] CheatUpgrade;

    /// <summary>
    /// Returns the stored list object itself, so caller edits change the table, or null when the
    /// table is empty. The controller argument is never read.
    /// </summary>
    public List<EREASEARCH_UPGRADE> GetSchoolUpgrade(AIController Controller)
    {
        int nums = this.SchoolUpgrade.Length;

        if ( 0 < nums)
        {
            int which = UnityEngine.Random.Range(0, this.SchoolUpgrade.Length);

            return this.SchoolUpgrade[which].Elems;
        }

        return null;
    }

    public int GetCheatUpgrade(int currLevel)
    {
        int max = this.CheatUpgrade.Length;
        for (int t = 0; t < max; t++)
        {
            if (this.CheatUpgrade[t].Level == currLevel)
            {
                // Integer Range excludes its top, so the draw is 0 to 9. Values 0, 1 and 2 pick a
                // random alternative (3 in 10), and anything else returns Priority.
                if (2 >= UnityEngine.Random.Range(0, 10))
                {
                    int which = UnityEngine.Random.Range(0, this.CheatUpgrade[t].Upgrades.Length);
                    return (int)this.CheatUpgrade[t].Upgrades[which];
                }
                else
                {
                    return (int)this.CheatUpgrade[t].Priority;
                }
            }
        }

        // Only the first row whose Level matches is used; 0 means no row matched.
        return 0;
    }
}
