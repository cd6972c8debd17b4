using UnityEngine;

/// <summary>
/// Marine with its own machine health research instead of the marine bonus.
/// </summary>
public class AST_Machine : AST_Marine {
    protected override int getMaxHealth() {
        int baseH = base.getMaxHealth();

        if(null != ReasearchComp) {
            // AST_Marine has added the soldier and marine bonuses; the machine's own replaces the
            // marine's.
            baseH += ReasearchComp.MachineUpHP - ReasearchComp.MarineUpHP;
        }
        return baseH;
    }
}
