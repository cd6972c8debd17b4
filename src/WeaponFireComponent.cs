using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Holds muzzles, aim and spread for a weapon; FireType decides whether ProjectileFire or
/// CustomFire runs on each shot.
/// </summary>
public abstract class WeaponFireComponent : WeaponComponent { 
	/// <summary> Fire type between bullet and trace. Firearm uses bullet, melee wepaon uses trace </summary>
	public enum EFIRETYPE{
		PROJECTILE =0,
		CUSTOM,
	}
	/// <summary> Save fire type </summary>
	[SerializeField]
	protected EFIRETYPE FireType;
	/// <summary> Save fire offsets </summary>
	[SerializeField]
	protected Transform[] MuzzleTrans;					// keep multiple muzzles in single weapon.
	/// <summary> Save fire area spreseds </summary>
	[SerializeField]
	protected float FireSpreed;							// Apply fire anlge multiple when firering.
	/// <summary>  Accumlated spreds </summary>
	public float CurrentSpreed { get; protected set; }	// Cooldown dynamic fire angle multiple for each fired.
	/// <summary> Save fire laser types </summary>
	[SerializeField]
	protected bool UseFire2D	= true;							// UseLaser or Raycast.
	/// <summary> Currently Actived Multiple Muzzle Index list. </summary>
	public List<int> ActiveMuzzles	{ get; protected set; }		// Actively using index list.
	/// <summary> Default fire consume amount within singling </summary>
	public int		FireAmmoConsume = 1;						// Flag this firing will consume how many ammo for one time fire.
	/// <summary> Default multiple fire cound per one singling </summary>
	public int		FireMultipleCount;		// How many times will refire when singling.
	/// <summary> Delay time of multiple fire cound per one singling </summary>
	public float	FireMultipleTime = 0.1f;	// Delay for multiple fire while singling.
	/// <summary> Flag To this weapon has max range of fire </summary>
	public float	MaxFireRange = 10.0f;		// Self range of fire.
	/// <summary> Eum.Flag To this weapon has max caliber of fire </summary>
	public float	MaxFireCaliber = 0.19f;		// Max caliber of this fire.
	/// <summary> Default fire availability cool down time </summary>
	public float	MaxFireInterval	= 1.0f;		// Cool down fire interval. 1 = 1 second.
	/// <summary> Fixed fire aim whenever trigger was fired </summary>
	protected Vector3 ForceMuzzleRotate		= Vector3.zero;	// fix position's angle fire

	/// <summary> Override. Component Initialize </summary>
	public override void InitializeComponent() {
		ActiveMuzzles	= new List<int>();
		SetActiveMuzzle(-1);
	}
	/// <summary> Attachable multiple muzzle counts. </summary>
	public int	MuzzleCount	{	get{	return MuzzleTrans.Length;	}	}
	/// <summary> Set muzzle trigger 
	/// Default as - 1 for all, or required value as given index. </summary>			// fire at multiple offsets
	public void		SetActiveMuzzle( int idx = -1 )	{	
		// -1 adds every muzzle; the list is never cleared here, so repeated calls add duplicates
		// and a duplicate muzzle fires twice.
		if( -1 == idx ){
			for( int iSpawnIter = 0; MuzzleTrans.Length > iSpawnIter; iSpawnIter ++ ){
				ActiveMuzzles.Add( iSpawnIter );
			}
		}else{	
			ActiveMuzzles.Add( idx );
		}
	}
	/// <summary> Clear active muzzle indexes. </summary>
	public void		ClearActiveMuzzle()			{	ActiveMuzzles.Clear();	}

	/// <summary> Get muzzle transform </summary>
	public Transform	GetMuzzleTransform( int idx )
	{
		if( (null != MuzzleTrans ) && (0 < MuzzleTrans.Length ) ){
			// Indexes wrap, so index 5 with 2 muzzles uses muzzle 1.
			idx			%= MuzzleTrans.Length;
			return MuzzleTrans[idx];
		}
		return null;
	}

	/// <summary> Get Muzzle location </summary>
	public Vector3	GetMuzzleLoc( int idx )
	{
		if( (null != MuzzleTrans ) && (0 < MuzzleTrans.Length ) ){
			idx			%= MuzzleTrans.Length;
			return MuzzleTrans[idx].position;
		}
		return Vector3.zero;
	}
	/// <summary> Get Muzzle rotation </summary>
	public Vector3	GetMuzzleRotate( int idx ){
		// 2D aims along local up, 3D along local forward.
		if( UseFire2D )
		{
			return Vector3.up;
		}
		return Vector3.forward;
	}

	// Internal Use
	/// <summary> Get muzzle rotation including adjusted from component testure file. </summary>
	public Vector3	GetAdjustedAim( int idx, Vector3 aimRot )
	{
		Transform muzzle	= GetMuzzleTransform( idx );
		if( null != muzzle ){
			Vector3 aimBase	= GetMuzzleRotate( idx );
			// A zero forced rotation means none is set; otherwise it replaces the muzzle direction
			// but the offset stays muzzle-relative.
			if( Vector3Extensions.IsZero( ForceMuzzleRotate ) ){
				aimBase			= muzzle.TransformDirection( aimBase );
			}
			else{
				aimBase			= ForceMuzzleRotate;
			}
			aimRot	= aimBase + muzzle.TransformDirection( aimRot );
		}
		return GetAdjustedSpread( idx, aimRot ).normalized;
	}
	/// <summary> Get optional adjusted spreading angle. </summary>
	public Vector3 GetAdjustedSpread( int idx, Vector3 BaseAim )
	{
		if( 0 < FireSpreed)
		{
			Transform muzzle	= GetMuzzleTransform( idx );
			if( null != muzzle ){
				Vector3 aimSpread	= muzzle.TransformDirection( Vector3.right );		// add spread while shooting
				// Offset in -0.5..0.5 along the muzzle's right axis, scaled by FireSpreed, applied
				// before normalizing.
				float angleSpread	= Random.Range( 0, 1.0f ) - 0.5f;
				// Update...
				return( BaseAim + (aimSpread * angleSpread * FireSpreed) );
			}
		}
		return BaseAim;
	}
	/// <summary> Fixing rotation shooting. internal use only. </summary>
	public void ForceAimRotate( Vector3 aimRot )
	{
		if( !Vector3Extensions.IsZero( aimRot ) ){
			ForceMuzzleRotate	= aimRot.normalized;
		}else{
			ForceMuzzleRotate	= aimRot;
		}
	}
	/// <summary> Get current Muzzle rotate </summary>
	public Vector3	GetAimRotate( int idx, bool hasSpread = true )
	{
		// A forced rotation skips muzzle direction and spread entirely.
		if( Vector3Extensions.IsZero( ForceMuzzleRotate ) ){
			Transform muzzle	= GetMuzzleTransform( idx );
			if( null != muzzle ){
				Vector3 aimBase	= GetMuzzleRotate( idx );
				aimBase				= muzzle.TransformDirection( aimBase );
				if( hasSpread ){
					aimBase				= GetAdjustedSpread( idx, aimBase );
				}
				return( aimBase.normalized );
			}
		}
		return ForceMuzzleRotate;
	}
	
	/// <summary> Get destination from stat pos with max range </summary>
	public Vector3 GetAimEndTrace( int idx, Vector3 StartFireLoc, float FireRange)
	{
		return ( StartFireLoc + ( GetAimRotate( idx ) * FireRange ) );
	}
	/// <summary> Get fire begin location </summary>
	public Vector3 GetAimStartTrace( int idx )
	{
		return GetMuzzleLoc( idx );
	}

	/// <summary> Check this firer is firering or risuming cooldown.
	/// If this is not work as a lazer / fast-fire refers fire interval.
	/// Or for multiple fire, this returns true while refire is not finished. </summary>
	public virtual bool IsFiring()	{	return false;	}

	public abstract void CustomFire();
	public abstract void ProjectileFire();
	/// <summary> General Notify to Handle Fire Events. </summary>
	public void FireAmmunition()
	{
		// Every non-projectile type goes to CustomFire.
		if( EFIRETYPE.PROJECTILE == FireType )
		{
			ProjectileFire();
		}else
		{
			CustomFire();
		}
	}
	
	// For trace weapons
	public class TImpactInfo
	{
		/// <summary>
		/// A blank impact; a hit on nothing or on the instigator keeps null target and component.
		/// </summary>
		public TImpactInfo()
		{
			HitComponent	= null;
			HitTarget		= null;
			HitRayDir	= Vector3.zero;
			HitLocation	= Vector3.zero;
			HitCount	= 0;
		}
		public Collider HitComponent;
		public ATargetable HitTarget;
		public Vector3 HitRayDir;
		public Vector3 HitLocation;
		public int HitCount;
	}
		
}
