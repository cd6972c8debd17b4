/*
 * Tank that, in single-shot mode, picks one of four muzzles and turns its aim toward the target
 * before firing; otherwise it fires as the base soldier.
 */
using UnityEngine;

public class AST_TankMulti : ASoldier {
    [SerializeField]
    protected bool isSingleShot = false;

    protected override void doAimShoot(ATargetable shootTar) {
        if(null != CurrWeapon && isSingleShot) {
            Vector3 tarLoc = shootTar.Location;
            Vector3 targetDir = (tarLoc - Location).normalized;
            // Uses four directions, where the other units use eight.
            int iDir4 = MathUtility.GetDirection4(targetDir, cachedTransform.forward, cachedTransform.up);
            CurrWeapon.FireComponent.ClearActiveMuzzle();
            CurrWeapon.FireComponent.SetActiveMuzzle(iDir4);
            CurrWeapon.FireComponent.ForceAimRotate(targetDir);
        }
        base.doAimShoot(shootTar);
    }
}
