/*
 * Rocket tank that picks one of eight muzzles toward the target before firing, and fires only when
 * it has a weapon.
 */
using UnityEngine;

public class AST_TankRocket : ASoldier {
    protected override void doAimShoot(ATargetable shootTar) {
        if(null != CurrWeapon) {
            Vector3 tarLoc = shootTar.Location;
            Vector3 targetDir = (tarLoc - Location).normalized;
            int iDir8 = MathUtility.GetDirection8(targetDir, cachedTransform.forward, cachedTransform.up);
            CurrWeapon.FireComponent.ClearActiveMuzzle();
            CurrWeapon.FireComponent.SetActiveMuzzle(iDir8);

            base.doAimShoot(shootTar);
        }
    }

}
