/*
 * Firebat soldier that snaps movement and facing to eight directions. MoveToRelative stands aDist
 * away from the target along the nearest of those directions, or uses the base move when that
 * direction is zero; RotateTowards sets the animator and muzzle only while not firing; max health
 * adds the soldier and firebat research bonuses.
 */
using UnityEngine;

public class AST_Firebat : ASoldier {
    [SerializeField]
    protected Animator animator;

    public override void MoveToRelative(ATargetable aTar, float aDist) {
        Vector3 vDir = aTar.Location - this.Location;
        int iDir8 = MathUtility.GetDirection8(vDir, cachedTransform.forward, cachedTransform.up);
        vDir = MathUtility.Direction2Vector(iDir8);
        if(!vDir.IsZero()) {
            this.MoveToDestination(aTar.Location - vDir.normalized * aDist);
        }
        else {
            base.MoveToRelative(aTar, aDist);
        }
    }
    public override void RotateTowards(Vector3 inDir) {
        if(!IsFiring) {
            // Vectors longer than one are normalized before quantizing; shorter ones are kept as
            // they are.
            if(inDir.sqrMagnitude > 1f) {
                inDir = inDir.normalized;
            }
            int iDir8 = MathUtility.GetDirection8(inDir, cachedTransform.forward, cachedTransform.up);
            animator.SetInteger("Direction", iDir8);

            CurrWeapon.FireComponent.ClearActiveMuzzle();
            CurrWeapon.FireComponent.SetActiveMuzzle(iDir8);
        }
    }

    protected override int getMaxHealth() {
        return base.getMaxHealth() + (null != ReasearchComp ? ReasearchComp.SoldierHPUP + ReasearchComp.FirebatUpHP : 0);
    }
}
