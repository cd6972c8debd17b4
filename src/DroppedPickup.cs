using UnityEngine;

/// <summary>
/// Base of the pooled pickups (bubble, tombstone). A respawned pickup becomes collectable after a
/// short wait and is handed back to the pool once, when it is taken.
/// </summary>
public class DroppedPickup : MonoEnhance
{
    [SerializeField] protected SpriteRenderer Body;
    [SerializeField] protected float Time_WaitActive = 0.5f;
    protected Collider PickupCollider;

    public bool HasHidden { get; protected set; }

    public virtual void Awake()
    {
        if (null == Body)
        {
            Body = GetComponentInChildren<SpriteRenderer>();
        }
        PickupCollider = GetComponent<Collider>();
    }

    /// <summary>
    /// Re-initialises a recycled instance: shown again, and collectable after Time_WaitActive.
    /// </summary>
    public void Respawn()
    {
        HasHidden = false;
        if (null != PickupCollider)
        {
            PickupCollider.enabled = false;
        }
        StartCoroutine(doDelayAction(Time_WaitActive, doWaitActive));
    }

    protected virtual void doWaitActive()
    {
        if (null != PickupCollider && !HasHidden)
        {
            PickupCollider.enabled = true;
        }
    }

    /// <summary>
    /// Hides the pickup and returns it to the pool; a second call does nothing.
    /// </summary>
    public void DestroyPickup()
    {
        if (HasHidden)
        {
            return;
        }
        HasHidden = true;
        MonoSingleton<FactoryDroppedPickup>.Instance.DropDestroy(gameObject);
    }

    public void SetPickupColor(Color color)
    {
        if (null != Body)
        {
            Body.color = color;
        }
    }

    public void SetPickupSpr(Sprite spr)
    {
        if (null != Body)
        {
            Body.sprite = spr;
        }
    }
}
