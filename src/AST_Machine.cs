using UnityEngine;

/// <summary>
/// Marine with its own machine health research instead of the marine bonus.
/// </summary>
public class AST_Machine : AST_Marine {
    protected override int getMaxHealth() {
        int baseH = base.getMaxHealth();

        if(null != ReasearchComp) {
            baseH += ReasearchComp.SoldierHPUP;
            baseH += ReasearchComp.MachineUpHP;
        }
        return baseH;
    }
}
