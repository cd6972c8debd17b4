/*
 * Fires a timed spray that deals damage once at its start. CustomFire places SprayClass at the
 * first active muzzle and box-casts along every active muzzle's aim, damaging each hit once.
 * bFireSpraying then stays true for SprayTime seconds, and IsFiring reports it, so the owning
 * weapon treats the weapon as still firing. TurnOffFireSpray hides the spray and clears the flag
 * at init, when the wait ends, or at once if the object is inactive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponFire_Throwers : WeaponFireComponent {
	// add itemized fire hand composition
	// inner data to show which object to use and spray for this thrower type weapon
	[SerializeField]
	protected GameObject SprayClass;
	[SerializeField]
	protected TweenAlpha SprayTA;	
	[SerializeField]
	protected float SprayTime	= 2.0f;		// SprayTime s
	[SerializeField]
	protected float SprayRange	= 2.0f;		// Spray range
	[SerializeField]
	protected float SprayDamage	= 1.0f;		// Spray damage per hit

	protected	bool	bFireSpraying	= false;		// Flag..
	
	public override void InitializeComponent()	{
		base.InitializeComponent();
		TurnOffFireSpray();
	}
	public override void CustomFire(){
		TurnOnFireSpray();
	}
	public override void ProjectileFire()	{	}

	public override bool IsFiring()	{	return bFireSpraying;	}

	protected void	TurnOnFireSpray()
	{
		// Calls made while a spray is running change nothing, so each spray deals damage only
		// once.
		if( !bFireSpraying )
		{
			SprayClass.SetActive( true );
			SprayTA.ResetToBeginning();

			// Transform position offset
			if( 0 < ActiveMuzzles.Count ){
				int muzzleIter	= ActiveMuzzles[0];
				Transform muzzle	= GetMuzzleTransform( muzzleIter );
				SprayClass.transform.position	= muzzle.position;
				SprayClass.transform.localRotation	= muzzle.localRotation;
			}

			// do damage at first.
			instantFireSpray();

			// wait ...
			bFireSpraying	= true;
			// Unity cannot start a coroutine on an inactive GameObject, so the spray is shut off
			// at once instead.
			if( this.gameObject.activeInHierarchy ){
				this.StartCoroutine( doFireSpray( SprayTime ));				// default (temporal) fire time...
			}else{
				TurnOffFireSpray();
			}
		}
	}
	protected void	TurnOffFireSpray()
	{
		SprayClass.SetActive( false );
		bFireSpraying	= false;
	}
	protected IEnumerator doFireSpray( float dTime )
	{
		yield return (new WaitForSeconds( dTime ));
		TurnOffFireSpray();
	}
	
	// FireSpray to damage target
	protected void instantFireSpray(){
		List<TImpactInfo> HitResults	= new List<TImpactInfo>();
		for( int i = 0; ActiveMuzzles.Count > i; i ++ )
		{
			int muzzleIter	= ActiveMuzzles[i];
			Vector3 StartTrace	= GetAimStartTrace( muzzleIter );
			Vector3 EndTrace	= GetAimEndTrace( muzzleIter, StartTrace, SprayRange );
			CalcWeaponFire( StartTrace, EndTrace, ref HitResults, Vector2.one * (MaxFireCaliber * 0.5f) );
		}
		// process hit damage
		foreach( TImpactInfo currImpact in HitResults )
		{
			// Every impact counts as one hit, so a target struck from two muzzles takes damage
			// twice.
			ProcessInstantHit( currImpact, 1 );
		}
	}
	public float	getAdditionalHitDamage( float baseDamage )
	{
		float dDamage	= baseDamage;
		if( null != OwnerWeapon.Instigator )
		{
			dDamage	+= OwnerWeapon.Instigator.CalcAdditionalDamage( baseDamage );
		}
		return dDamage;
	}
	protected void ProcessInstantHit( TImpactInfo currImpact, int NumHits = 1 )
	{
		float posPullback	= 0;
		float negPullback	= 0;

		// Final Adjusted Damage
		if( ( null != currImpact.HitComponent )
			&& OwnerWeapon.Instigator.ValidTarget( currImpact.HitTarget ) )
		{
			NumHits				= Mathf.Max( NumHits, 1 );
			// Both pullbacks are zero, so the base is SprayDamage times NumHits; with SprayDamage
			// 1 and an instigator bonus of 0.5, FinalHitDamage is 1.5 and CeilToInt deals 2.
			float FinalHitDamage		= getAdditionalHitDamage( (SprayDamage + posPullback + negPullback )* NumHits );

			// The pullbacks sum to zero, so the push vector passed here is always zero.
			currImpact.HitTarget.TakeDamage( Mathf.CeilToInt(FinalHitDamage), OwnerWeapon.Instigator.gameObject, currImpact.HitLocation, currImpact.HitRayDir *( posPullback + negPullback ) );
		}
	}

	// Calucate Fire Spray affect within current weapon fire direction set.
	public bool CalcWeaponFire( Vector3 StartTrace, Vector3 EndTrace, ref List<TImpactInfo> ImpactList, Vector2 Extent )
	{
		Vector3 FireDir	= EndTrace - StartTrace;
		float FireSize	= Vector3Extensions.Size2D( FireDir );
		FireDir			= FireDir.normalized;

		// The box is half a caliber on each side and turned to face FireDir. It travels one
		// caliber less than the trace size.
		RaycastHit[] HitInfo = Physics.BoxCastAll( StartTrace, Vector3.one * (MaxFireCaliber * 0.5f), FireDir, Quaternion.LookRotation( FireDir ) , FireSize - MaxFireCaliber, OwnerWeapon.TRACE_BULLET );
		foreach( RaycastHit currHit in HitInfo )
		{
			Collider TheHitComponent	= currHit.collider;
			ATargetable TheHitTarget		= null;
			Vector3 TheHitLocation		= Vector3.zero;
			if( null == currHit.collider )
			{
				TheHitLocation		= EndTrace;
			}else
			{		
				TheHitLocation		= currHit.point;
				TheHitComponent		= currHit.collider;
				TheHitTarget		= currHit.collider.GetComponent<ATargetable>();
				// A hit on the instigator is still stored, but with no collider or target, so
				// ProcessInstantHit skips it.
				if( TheHitTarget == OwnerWeapon.Instigator )
				{
					TheHitLocation		= EndTrace;
					TheHitTarget		= null;
					TheHitComponent		= null;
				}
			}
			TImpactInfo newImpact		= new TImpactInfo();
			newImpact.HitComponent		= TheHitComponent;
			newImpact.HitLocation		= TheHitLocation;
			newImpact.HitRayDir			= FireDir;
			newImpact.HitTarget			= TheHitTarget;
			newImpact.HitCount			= 1;
			ImpactList.Add( newImpact );
		}
		// ImpactList is shared across muzzles, so this is true if any earlier call added an
		// impact.
		return ( 0 < ImpactList.Count );
		
	}
}
