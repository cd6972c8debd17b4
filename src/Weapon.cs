using UnityEngine;

/// <summary>
/// A held weapon driven by a small state machine in FixedUpdate; firing and ammo logic are
/// delegated to sibling WeaponComponent scripts found at InitializeComponent.
/// </summary>
public class Weapon : MonoEnhance{
	/// <summary> Get possessed instigator target. </summary>
	public ATargetable Instigator	{ get; private set; }
	/// <summary> Weapon working states </summary>
	public enum EWEAPON_STATE{
		/// <summary>
		/// PuttingDown is value 0, so a freshly created weapon starts put down and FixedUpdate does
		/// nothing until Activate is called.
		/// </summary>
		PuttingDown =0,
		Active,			
		Firing,			
		Reloading,	
	}
	
	public delegate void ENotify_Ammo(WeaponAmmunitionComponent thisWeapon, float amount);	// Event declare events ammo
	public delegate void ENotify_Fire(Weapon thisWeapon);						// Event declare events fire
	/// <summary> Event called when Ammo is reloaded </summary>
	public ENotify_Ammo OnNotify_AmmoReload;										// Events event that is called when ammo is reloaded.
	/// <summary> Event called when Ammo is updated </summary>
	public ENotify_Ammo OnNotify_AmmoUpdated;										// Events event that is called when ammo is updated.
	/// <summary> Event called when ammo is consumed and now at critical threshold </summary>
	public ENotify_Ammo OnNotify_AmmoCritical;									// Events event that is called when ammo spare goes to critical.
	/// <summary> Event called when ammo is consumed and now at need to reload threshold </summary>
	public ENotify_Ammo OnNotify_AmmoThreshold;									// Events event that is called when ammo in mag goes to threshold.
	/// <summary> Event called when Fired </summary>
	public event ENotify_Fire OnNotify_Fired;										// Events event that is called when weapon is fired.
	/// <summary> Event called when Fired Ended </summary>
	public event ENotify_Fire OnNotify_FireFinished;								// Events event that is called when after firing weapon.
	/// <summary> Current weapon registration class </summary>
	public string WeaponClass;														// Property this Weapon Class defined by project used.
	/// <summary> ID for register Inventory </summary>
	[HideInInspector]
	public int WeaponID	= -1;														// Property handy member for inventory ID.
	/// <summary> Trace Weapon Bullet </summary>
	public LayerMask TRACE_BULLET;													// Property to adjust collision detection.
	/// <summary> Weapon current state </summary>
	protected EWEAPON_STATE						eState;							// Keep current weapon state.
	/// <summary> if shoot button pressed </summary>
	protected bool isPendingFire	= false;													// Tracking fire input.
	/// <summary> if shoot is pressed when fire is coming, current refire queue count </summary>
	protected int currFireCount	= 0;												// Tracking accumulated to fire count.
	/// <summary> Set Cool down time for each firing </summary>
	protected float nextFireTime	= 0;											// Keep cool down time for next fire.
	/// <summary> Set Cool down time for each firing when more than fire automatically </summary>
	protected float nextMultiFireTime	= 0;									// Keep cool down time for next fire for multiple fire.
	/// <summary> Reloading Wait Time </summary>
	protected float nextReloadTime	= 0;										// Keep cool down time for reload.
	/// <summary> Ammunition Component </summary>
	[HideInInspector]
	public WeaponAmmunitionComponent AmmunitionComponent	= null;							// Keep ammo supply component.
	/// <summary> Weapon Fire Component </summary>
	[HideInInspector]
	public WeaponFireComponent FireComponent				= null;							// Keep weapon fire component.
	/// <summary> Weapon Additional Components </summary>
	protected WeaponComponent[] allWeaponComps				= null;							// Keep all weapon sub components.
	/// <summary> Sound Effect when firing </summary>
	public AudioClip FireSound;														// Play sound when this woepon fire.

	// Update weapon states
	public void FixedUpdate()	{
		// The three state steps run in order each tick, so a transition made by one step can be
		// acted on by the next in the same tick.
		if( !IsPuttingDown ){
			doWeaponState_Active();
			doWeaponState_Firing();
			doWeaponState_Reloading();
		}
	}
	public bool IsPuttingDown	{
		get{
			return( EWEAPON_STATE.PuttingDown == eState );
		}
	}// Check Weapon is put down
	public bool IsActive	{
		get{
			return( EWEAPON_STATE.Active == eState );
		}
	}// Is Weapon Readied
	public bool IsReloading	{
		get{
			return( EWEAPON_STATE.Reloading == eState );
		}
	}// Is Weapon Reloading
	// Possess and give control instantly
	public void PossessedBy( ATargetable thisInstigator){
		// Falls back to the instigator's own transform when it is not an ACharacter.
		Transform socket	= thisInstigator.transform;
		ACharacter instCharacter	= thisInstigator as ACharacter;
		if( null != instCharacter ){
			// Give weapon bone
			socket	= instCharacter.Socket_Weapon;
		}
		Instigator	= thisInstigator;
		// Attach
		this.transform.SetParent( socket, false);
		this.transform.localPosition	= Vector3.zero;
		this.transform.localRotation	= Quaternion.identity;
	}
	public void UnPossessed()	{
		// Detach
		this.transform.SetParent( null );
		Instigator	= null;
	}

	/// <summary>
	/// Must run before Activate or firing, since the fire and ammunition components are looked up
	/// here.
	/// </summary>
	public void InitializeComponent()		{	postInitializeComponent();	}	// Start with component initialize.
	public void ResetComponent()			{	postResetComponent();   	}	// Transit to start state.
	public void Activate()					{	
		this.gameObject.SetActive ( true );
		eState = EWEAPON_STATE.Active;
		postActivate();								
	}	// Transit to current weapon active.
	/// <summary>
	/// Components are notified before the object is disabled; deactivating stops their coroutines,
	/// and pending fire is cleared so reactivation does not fire at once.
	/// </summary>
	public bool TryPutdown()				{	
		postPutdown();								
		eState = EWEAPON_STATE.PuttingDown;
		this.gameObject.SetActive( false );						
		this.isPendingFire	= false;
		this.StopAllCoroutines();
		return true;
	}	// Transit to current weapon putdown.

	/// <summary>
	/// Each component is attached before its own initialize, because ammunition setup raises events
	/// through OwnerWeapon.
	/// </summary>
	protected void postInitializeComponent(){
		FireComponent	= this.GetComponent<WeaponFireComponent>();
		AmmunitionComponent	= this.GetComponent<WeaponAmmunitionComponent>();
		allWeaponComps	= this.GetComponents<WeaponComponent>();
		foreach( WeaponComponent thisComponent in allWeaponComps ){
			thisComponent.AttachTo( this );
			thisComponent.InitializeComponent();
		}
	}// Startt Initialize
	protected void postResetComponent()		{	
		if( null != allWeaponComps ){
			foreach( WeaponComponent thisComponent in allWeaponComps ){
				thisComponent.ResetComponent();
			}
		}
		
	}
	protected void postActivate(){
		if( null != allWeaponComps ){
			foreach( WeaponComponent thisComponent in allWeaponComps ){
				thisComponent.NotifyActivate();
			}
		}
	}// Notify components that the weapon is activated.
	protected void postPutdown()			{	
		if( null != allWeaponComps ){
			foreach( WeaponComponent thisComponent in allWeaponComps ){
				thisComponent.NotifyPutdown();
			}
		}
	}// Notify to may handled in custom detail put down state settings.

	public Vector3 GetAimEndTrace( int idx, Vector3 StartFireLoc, float FireRange){	return FireComponent.GetAimEndTrace( idx, StartFireLoc, FireRange );	}
	public Vector3 GetAimStartTrace( int idx ){	return FireComponent.GetAimStartTrace( idx );	}

	/// <summary> Get firing state. </summary>
	public bool IsFiring	{ get{
		// Also true while a component reports firing, such as a sprayer still running after the
		// state returned to Active.
		return (EWEAPON_STATE.Firing == eState) || FireComponent.IsFiring();
	} }							// Check this weapon is firing.
	/// <summary> Get fire interval time. </summary>
	public float FireInterval	{ get{
		return FireComponent.MaxFireInterval;
	} }														// Delegate of fire interval time in component.
	/// <summary> Get fire range. </summary>
	public float FireRange	{ get{
		return FireComponent.MaxFireRange;
	} }															// Delegate of fire ranged in component.
	/// <summary> Get Fire ammunition consume count. </summary>
	public int FireAmmoConsume	{ get{
		return FireComponent.FireAmmoConsume;
	} }													// Delegate of fire ammunition count in component.

	// Transit to begin firing with given condition.
	public void StartFire()	{		
		isPendingFire	= true;		
		doFireStart();	
	}
	// Transit to stop firing.
	public void StopFire()	{		
		doFireStop();				
		isPendingFire	= false;
	}
	// Fire whenever component listen firing.
	protected virtual void doFireStart(){}
	// Fire-stop whenever component listen stop firing.
	protected virtual void doFireStop(){}

	protected void doFireAmmunition(){
		FireComponent.FireAmmunition();
	}
	// Implement Fire now!
	public void FireAmmunition(){
		// Ammo is taken before the shot so threshold and critical notices reflect the post-shot
		// count.
		ConsumeAmmo( FireAmmoConsume );							// Sub ammo before, sometimes it will trigger reload event first when ammo shortage..
		doFireAmmunition();
		if( null != FireSound && null != Instigator ){
			Instigator.PlayAudio( FireSound, 0.4f );
		}
		if( null != OnNotify_Fired ){
			OnNotify_Fired( this );
		}
	}

	/// <summary>
	/// With fire held and too little in the magazine, this goes to reload if spare covers one shot;
	/// with nothing left the character is told to stop firing.
	/// </summary>
	protected void doWeaponState_Active()
	{
		if( (EWEAPON_STATE.Active == eState) && isPendingFire ){
			int AmmoNeeded	= FireAmmoConsume;
			if( HasEnoughAmmo( AmmoNeeded ) ){
				eState	= EWEAPON_STATE.Firing;
				currFireCount = 0;
				nextMultiFireTime = 0;
			}else if( HasSpareAmmo( AmmoNeeded ) ){
				eState	= EWEAPON_STATE.Reloading;
				// A negative time marks a reload not yet started; the reload step then sets the
				// real finish time.
				nextReloadTime	= -1;
			}else if( (null != Instigator) && (null != Instigator as ACharacter) ){
				ACharacter instCharacter = (ACharacter)Instigator;
				instCharacter.StopFire();
			}
		}
	}
	/// <summary>
	/// The first shot of a trigger pull fires at once if the interval has passed, then queues
	/// FireMultipleCount minus one follow-up shots spaced by FireMultipleTime.
	/// </summary>
	protected void doWeaponState_Firing()
	{
		if( EWEAPON_STATE.Firing != eState ){
			return;
		}

		// When ready to fire
		if( HasEnoughAmmo(FireAmmoConsume) && (0 < currFireCount) ){		// Refire incremented
			if( nextMultiFireTime > Time.time ){							// wait for multiple counts
				return;
			}
			// Fire Now
			FireAmmunition();
			currFireCount --;
			nextFireTime	= Time.time + FireInterval;
			nextMultiFireTime	= Time.time + FireComponent.FireMultipleTime;
		}else if( isPendingFire && HasEnoughAmmo(FireAmmoConsume) ){
				// Requested refire while automatic firing
			if( nextFireTime > Time.time ){		// wait for interval
				return;
			}
			// Fire Now
			FireAmmunition();
			// Example: FireMultipleCount 3 queues 2 more shots; 0 or 1 queues none.
			currFireCount = Mathf.Max(1,FireComponent.FireMultipleCount) -1;
			nextFireTime	= Time.time + FireInterval;
			nextMultiFireTime	= Time.time + FireComponent.FireMultipleTime;
		// When not firing already now
		}else{
			// Reached when fire is released with nothing queued or the magazine is short; the next
			// Active step may send it to reload.
			eState	= EWEAPON_STATE.Active;
			// If is already not firing for any reason
			if( null != OnNotify_FireFinished ){
				OnNotify_FireFinished( this );
			}
		}


	}
	protected void doWeaponState_Reloading()
	{
		if( EWEAPON_STATE.Reloading == eState ){
			// Read once so the notice and the finish time use the same value.
			float reloadTime = AmmunitionComponent.ReloadTime;		// pickup once
			if( 0 > nextReloadTime ){
				// Start Reloading...
				nextReloadTime = Time.time + reloadTime;
				if( null != OnNotify_AmmoReload ){
					OnNotify_AmmoReload( AmmunitionComponent, reloadTime );
				}
			}else if( nextReloadTime <= Time.time ){
				// Reloaded.. update ammo
				FroceReloadAmmo();
				eState	= EWEAPON_STATE.Active;
			}
		}
	}

	public bool HasInfiniteSpareAmmo()					{	return AmmunitionComponent.HasInfiniteSpareAmmo;	}
	public bool HasEnoughAmmo( int Amount = 0 )			{	return AmmunitionComponent.HasEnoughAmmo( Amount );		}
	public bool HasSpareAmmo( int Amount = 0 )			{	return AmmunitionComponent.HasSpareAmmo( Amount );	}
	public bool HasAnyAmmo( int Amount )				{	return (HasEnoughAmmo( Amount ) || HasSpareAmmo( Amount ) );	}
	public int	AddAmmo( int Amount )					{	return AmmunitionComponent.AddAmmo( Amount );	}
	public int	RemoveAmmo( int Amount )				{	return AmmunitionComponent.RemoveAmmo( Amount );	}
	public void	ConsumeAmmo( int Amount )				{	AmmunitionComponent.ConsumeAmmo( Amount );	}
	public void	FroceReloadAmmo()						{	AmmunitionComponent.ForceReloadAmmo();	}


}
