/*
 * Spawns bubble and tombstone pickups from the SpawnPool on the same GameObject and hands them
 * back to that pool. Each drop method spawns its prefab at the given position with no rotation,
 * calls Respawn on the DroppedPickup component and returns that component. It returns null when
 * the component is missing. Awake must run before any drop so that thisPool is set.
 */
using PathologicalGames;
using UnityEngine;

public class FactoryDroppedPickup : MonoSingleton<FactoryDroppedPickup>
{
    [HideInInspector]
    public SpawnPool thisPool = null;
    public GameObject Dropped_Bubble = null;
    public GameObject Dropped_Tombstone = null;

    private void Awake()
    {
        thisPool = GetComponent<SpawnPool>();
    }

    public DroppedPickup DropBubble(Vector3 vPos)
    {
        GameObject thisDrop = thisPool.Spawn(Dropped_Bubble, vPos, Quaternion.identity).gameObject;
        if (null != thisDrop)
        {
            DroppedPickup DroppedComponet = thisDrop.GetComponent<DroppedPickup>();
            if(null != DroppedComponet)
            {
                // Runs on every spawn, because a pooled instance may be one that was used before.
                DroppedComponet.Respawn();
                return DroppedComponet;
            }
        }

        return null;
    }

    public DroppedPickup DropTombStone(Vector3 vPos)
    {
        GameObject thisDrop = thisPool.Spawn(Dropped_Tombstone, vPos, Quaternion.identity).gameObject;
        if (null != thisDrop)
        {
            DroppedPickup DroppedComponet = thisDrop.GetComponent<DroppedPickup>();
            if (null != DroppedComponet)
            {
                DroppedComponet.Respawn();
                return DroppedComponet;
            }
        }
        return null;
    }

    public void DropDestroy(GameObject thisProj)
    {
        // Returns the object to the pool instead of destroying it, so later drops can reuse it.
        thisPool.Despawn(thisProj.transform);
    }
}
