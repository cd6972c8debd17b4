using UnityEngine;

// Class Represents a reloadable weapon...
public class WeaponAmmunitionComponent : WeaponComponent {
	/// <summary>
	/// Tracks ammo as a used count inside a fixed-size magazine plus a separate spare pool.
	/// </summary>
	public int InitialMagazines	= 1;						// Count of Initial Magazines.
	public int MaxMagSize		= 9;						// Size of single full magazine.
	public int MaxSpareAmmo		= 18;						// Size count of spare full magazine.
	public float ReloadTime		= 1.0f;						// Reload Timeout in seconds.
	public bool	HasInfiniteSpareAmmo	= false;
	public int NeedCriticalAmmoCount = 0;
	public int NeedReloadNotifyThreshold = 0;

	public int AmmoUsedCount	{ get; protected set; }			// Current Used Count.
	public int AmmoSpareCount	{ get; protected set; }			// Spare remain Count.
	public int TotalAmmoForHUD	{ get { return MaxMagSize + MaxSpareAmmo; } }
	/// <summary>
	/// Example: magazine 9, 3 used, 12 spare gives 18 remaining and 6 in the magazine.
	/// </summary>
	public int TotalRemainingAmmoForHUD	{ get { return MaxMagSize - AmmoUsedCount + AmmoSpareCount; } }
	public int TotalMagRemainingAmmoForHUD	{ get { return MaxMagSize - AmmoUsedCount; } }
	/// <summary> Override , instance attached to characters by default. </summary>
	public override void InitializeComponent(){
		NeedCriticalAmmoCount	= Mathf.Min( NeedCriticalAmmoCount, MaxSpareAmmo - MaxMagSize );
		NeedCriticalAmmoCount	= Mathf.Max( NeedCriticalAmmoCount, 1 );
		NeedReloadNotifyThreshold	= Mathf.Min( NeedReloadNotifyThreshold, MaxMagSize );
		NeedReloadNotifyThreshold	= Mathf.Max( NeedReloadNotifyThreshold, 0 );
		AddAmmo( MaxMagSize * InitialMagazines );
	}
	/// <summary> Override custom state initializer 
	///	ResetComponent may called when 
	/// each map loaded or 
	/// respawned by player. </summary>
	public override void ResetComponent(){
		AmmoUsedCount	= 0;
		AmmoSpareCount	= 0;
	}

	/// <summary> Check this weapon has enough ammo to fire. </summary>
	public bool HasEnoughAmmo(int Amount = 0)
	{
		// Zero or negative requests are treated as one round.
		Amount		= Mathf.Max( Amount, 1 );
		return ( (0 < MaxMagSize) && (MaxMagSize >= AmmoUsedCount + Amount ) );
	}
	/// <summary> Check this weapon has spare ammo to refill. </summary>
	public bool HasSpareAmmo(int Amount = 0)
	{
		Amount		= Mathf.Max( Amount, 1 );
		// Infinite spare satisfies any amount without checking the count.
		return HasInfiniteSpareAmmo || (AmmoSpareCount >= Amount );
	}
	/// <summary> Consume Ammo to fire </summary>
	public void ConsumeAmmo( int Amount ){
		if( 0 < MaxMagSize )
		{
			// Nothing is counted when the magazine size is zero, yet notices below still evaluate.
			AmmoUsedCount	+= Amount;
			doAmmoUpdated( -Amount );
		}

		int totalMagAmmoLeft	= MaxMagSize - AmmoUsedCount;
		if( NeedReloadNotifyThreshold >= totalMagAmmoLeft
		   && !HasInfiniteSpareAmmo ){
			// notify threshold
			doAmmoThreshold( totalMagAmmoLeft );
		}

		int AmmoLeft	= AmmoSpareCount + MaxMagSize - AmmoUsedCount;
		// Compares the total left in magazine plus spare, so it repeats on every shot once at or
		// below the count.
		if( NeedCriticalAmmoCount >= AmmoLeft ){
			// notify critical
			doAmmoCritical( AmmoLeft );
		}
	}
	/// <summary> Add Ammo to supply </summary>
	public int AddAmmo( int Amount )
	{
		if( 0 >= MaxSpareAmmo || Amount <= 0 )
			return 0;

		int BeforeMagSize	= MaxMagSize;
		int BeforeUsed		= AmmoUsedCount;
		int BeforeRemain	= BeforeMagSize - AmmoUsedCount;
		int BeforeSpare		= AmmoSpareCount + BeforeRemain;
		AmmoSpareCount	+= Amount;
		// Spare is capped at MaxSpareAmmo plus rounds already used, leaving room to refill the
		// magazine. Example: cap 18, 4 used, 20 spare, adding 10 keeps 22.
		AmmoSpareCount	 = Mathf.Min( AmmoSpareCount, MaxSpareAmmo + BeforeUsed );
		int AfterSpare		= AmmoSpareCount + BeforeRemain;

		// The returned value is what was actually added after the cap, possibly 0.
		int diffAmount		= AfterSpare - BeforeSpare;
		doAmmoUpdated( diffAmount );
		return diffAmount;
	}
	/// <summary> Explicitly Remove Ammo from supply </summary>
	public int RemoveAmmo( int Amount )
	{
		int magLeft				= MaxMagSize - AmmoUsedCount;
		// Spare is drained first; only the rest comes out of the magazine, limited to what it
		// holds.
		int removedSpare		= Mathf.Min( AmmoSpareCount, Amount );
		int removedSpareForUsed	= Mathf.Min( magLeft, Amount - removedSpare);
		AmmoUsedCount	+= removedSpareForUsed;	// removed from spare count, refilled to used count
		AmmoSpareCount	-= removedSpare;
		int removedAmountPositive			= removedSpare + removedSpareForUsed;
		doAmmoUpdated( -removedAmountPositive );
		return removedAmountPositive;
	}
	public bool CanReload()	{
		return (0 < AmmoUsedCount) && (HasSpareAmmo(0));
	}
	public void ForceReloadAmmo()
	{
		if( HasInfiniteSpareAmmo )
		{
			// Infinite spare refills the magazine without touching the spare count.
			AmmoUsedCount = 0;
		}else if( (0 < MaxSpareAmmo) && (0 < AmmoSpareCount) )
		{
			// Moves min(spare, used) rounds from spare into the magazine. Example: 5 used, 3 spare
			// moves 3, leaving 2 used.
			int AmmoBuffReplenish = ( AmmoSpareCount - Mathf.Max(AmmoSpareCount - AmmoUsedCount, 0));
			AmmoUsedCount		-= AmmoBuffReplenish;
			AmmoSpareCount 		-= AmmoBuffReplenish;
		}else if( 0 == MaxSpareAmmo )
		{
			// Own unique spare
			int AmmoBuffReplenish = ( AmmoSpareCount - Mathf.Max(AmmoSpareCount - AmmoUsedCount, 0));
			AmmoUsedCount		-= AmmoBuffReplenish;
			AmmoSpareCount 		-= AmmoBuffReplenish;
		}
		doAmmoUpdated( 0 );
	}

	/// <summary>
	/// Sets both counts directly without clamping; the notice carries only the spare difference.
	/// </summary>
	public void RestoreAmmo( int AmmoUsed, int AmmoSpare ){
		int diffSpare	= AmmoSpare - AmmoSpareCount;

		AmmoUsedCount	= AmmoUsed;
		AmmoSpareCount	= AmmoSpare;
		doAmmoUpdated( diffSpare );
	}

	protected void doAmmoUpdated( int amountAdded ){
		if( null != OwnerWeapon.OnNotify_AmmoUpdated ){
			OwnerWeapon.OnNotify_AmmoUpdated( this, amountAdded );
		}
	}
	protected void doAmmoCritical( int amountLeft ){
		if( null != OwnerWeapon.OnNotify_AmmoCritical ){
			OwnerWeapon.OnNotify_AmmoCritical( this, amountLeft );
		}
	}
	protected void doAmmoThreshold( int amountLeft ){
		if( null != OwnerWeapon.OnNotify_AmmoThreshold ){
			OwnerWeapon.OnNotify_AmmoThreshold( this, amountLeft );
		}
	}

}
