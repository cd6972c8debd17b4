/*
 * Turns a fire request into spawned projectiles. ProjectileFire picks the path by IsPelletFire:
 * pellet mode spawns one projectile per PelletOffset entry at every active muzzle, otherwise one
 * per active muzzle. Both paths need InitializeComponent to have run first, which fills
 * ActiveMuzzles through the base class and looks up ProjectileComponent. CustomFire does nothing
 * here.
 */
using UnityEngine;
using System.Collections.Generic;
public class WeaponFire_Firearms : WeaponFireComponent {
	protected WeaponProjectileComponent ProjectileComponent;
	public bool IsPelletFire	= true;
	public float PelletCaliber	= 0.05f;
	public float PelletSpreadMultiplier	= 1.0f;
	public List<Vector3> PelletOffset;
	public override void InitializeComponent()		{
		base.InitializeComponent();
		ProjectileComponent		= this.gameObject.GetComponent<WeaponProjectileComponent>();
	}
	public override void CustomFire()				{	}

	// Internal
	protected void projectileFireShotgun()
	{
		// firering with single trace locations.
		// Spawn Projectile by given transform..
		
		// calculate how many pellet count and set spread...
		float baseSpread	= 1.0f;
		// baseSpread is 1, so this equals PelletSpreadMultiplier; an offset of (0.1, 0, 0) with
		// multiplier 2 becomes (0.2, 0, 0) in muzzle space before GetAdjustedAim adds it to the
		// muzzle direction and normalizes.
		float calcSpread	= baseSpread * PelletSpreadMultiplier;
		for( int i = 0; ActiveMuzzles.Count > i; i ++ )
		{
			int muzzleIter	= ActiveMuzzles[i];
			Vector3 StartTrace	= GetAimStartTrace( muzzleIter );
			// firering
			foreach( Vector3 currOffset in PelletOffset )
			{
				Vector3 BaseAim = GetAdjustedAim( muzzleIter, currOffset * calcSpread );
				Quaternion aimAngle	= Quaternion.identity;
				GameObject projectile	= ProjectileComponent.SpawnProjectile( StartTrace, BaseAim, aimAngle );
			}
		}
	}

	protected void projectileFirearms()
	{
		// firering with single trace locations.
		// Spawn Projectile by given transform..
		for( int i = 0; ActiveMuzzles.Count > i; i ++ )
		{
			int muzzleIter	= ActiveMuzzles[i];
			Vector3 StartTrace	= GetAimStartTrace( muzzleIter );
			// firering
			Vector3 BaseAim = GetAimRotate( muzzleIter, true );
			Quaternion aimAngle	= Quaternion.identity;
			GameObject projectile	= ProjectileComponent.SpawnProjectile( StartTrace, BaseAim, aimAngle );
		}
	}
	
	public override void ProjectileFire()	
	{
		if( IsPelletFire )
			projectileFireShotgun();
		else
			projectileFirearms();
	}

	public void OnDrawGizmos(){
		// ActiveMuzzles stays null until InitializeComponent runs, so the editor can draw gizmos
		// before play without failing.
		if( IsPelletFire && null != ActiveMuzzles ){
			for( int i = 0; ActiveMuzzles.Count > i; i ++ )
			{
				int muzzleIter	= ActiveMuzzles[i];
				Vector3 StartTrace	= GetAimStartTrace( muzzleIter );
				// draw pellet offsets
				foreach( Vector3 currOffset in PelletOffset )
				{
					// This matches the fire path's scaling because baseSpread is 1. GetAdjustedAim
					// adds random spread when FireSpreed is above zero, so these lines can jitter
					// between redraws.
					Vector3 BaseAim = GetAdjustedAim( muzzleIter, currOffset * PelletSpreadMultiplier );
					Vector3 aimEnd	= StartTrace + (BaseAim.normalized * MaxFireRange);
					Gizmos.DrawLine( StartTrace, aimEnd );
				}
			}
		}
	}
}
