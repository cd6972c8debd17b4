using UnityEngine;
/// <summary> Interface for reacting events,
///  because of script separation, use only custom even handle.
///  Logics are called back by Owner instance. </summary>
public abstract class WeaponComponent : MonoEnhance {
	/// <summary> Owner Weapon Instance. </summary>
	public Weapon OwnerWeapon { get; private set; }			// Reference to the weapon attached to.
	/// <summary> Override , instance attached to characters by default. </summary>
	public virtual void InitializeComponent()	{ }			// When weapon initialized.
	/// <summary> Override custom state initializer
	/// ResetComponent may called when 
	/// each map loaded or 
	/// respawned by player. </summary>
	public virtual void ResetComponent()		{ }			// When character reset about.
	/// <summary> Notify when weapon activate. </summary>
	public virtual void NotifyActivate()		{ }			// When weapon activated.
	/// <summary> Notify when weapon be putdown. </summary>
	public virtual void NotifyPutdown()		{
		// Overrides must call base to keep stopping coroutines on put down.
		this.StopAllCoroutines();
	}			// When weapon put down.

	// internal use only
	/// <summary> Attach to owner weapon. [internal use only]</summary>
	public void AttachTo( Weapon thisWeapon )	{	OwnerWeapon	= thisWeapon;	}			// Attach as a component of Weapon.
	/// <summary> Deattach from owner weapon. [internal use only]</summary>
	public void DeattachFrom()					{	OwnerWeapon	= null;	}			// Deattach as a component of Weapon.
}
