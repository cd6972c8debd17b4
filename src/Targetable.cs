using UnityEngine;
using Pathfinding;

/**

 Targetable is a MonoBehaviour object that can effectence another Monobehaviour object Instance.

 **/
public abstract class Targetable : MonoEnhance {
    protected Transform cachedTransform;
    public    bool      bCanBeDamaged;
    public    bool      IsWorldGeometry;
    public    bool      IsProjectileTarget;

    public abstract void Respawn();

    //--------------------------------------------------------------

    public Vector3 Location { get { return cachedTransform.position; } set { this.cachedTransform.position = value; } }
    public Quaternion Rotation { get { return cachedTransform.rotation; } }


	//--------------------------------------------------------------------
	// LIFT CYCLE CALL
	public virtual void Awake()
	{
		// Location needs this cache; before Awake runs it is null.
		cachedTransform = this.transform;
	}
}
