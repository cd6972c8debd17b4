/*
 * Marine soldier that faces one of eight directions, turns its weapon to the exact aim, and adds
 * research health bonuses.
 */
using UnityEngine;

public class AST_Marine : ASoldier {
    [SerializeField]
    protected Animator animator;

    

    public override void RotateTowards(Vector3 inDir) {
        if(IsAlive && null != CurrWeapon) {
            if(inDir.sqrMagnitude > 1f) {
                inDir = inDir.normalized;
            }
            int iDir8 = MathUtility.GetDirection8(inDir, cachedTransform.forward, cachedTransform.up);
            animator.SetInteger("Direction", iDir8);

            CurrWeapon.FireComponent.ClearActiveMuzzle();
            CurrWeapon.FireComponent.SetActiveMuzzle(iDir8);
            // Unlike the firebat, this also rotates the weapon's aim to the unquantized direction.
            CurrWeapon.FireComponent.ForceAimRotate(inDir);
        }
    }

    protected override int getMaxHealth() {
        int baseH = base.getMaxHealth();

        // Adds the soldier bonus plus either the hero or the regular marine bonus, never both.
        if(null != ReasearchComp) {
            baseH += ReasearchComp.SoldierHPUP;
            if(IsHero) {
                baseH += ReasearchComp.MarineHeroUpHP;
            }
            else {
                baseH += ReasearchComp.MarineUpHP;
            }
        }
        return baseH;
    }
}
