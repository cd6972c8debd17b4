/*
 * Melee fire component whose two fire paths return without acting.
 */
using UnityEngine;

public class WeaponFire_Melees : WeaponFireComponent {
	[SerializeField]
	protected float MeleeHitTime	= 0.5f;

	public override void CustomFire()				{	}
	public override void ProjectileFire()	{	}
}
