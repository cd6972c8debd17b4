/*
 * Spawns projectiles, explosions and hit effects from the SpawnPool on the same GameObject and
 * despawns them back into it. Each create method spawns the given prefab at the given position and
 * rotation, activates it and returns it, or returns null when the pool yields nothing.
 * ExplosionManager calls CreateExplosion once for each queued blast.
 */
using PathologicalGames;
using UnityEngine;

public class FactoryProjectiles : MonoSingleton<FactoryProjectiles>
{
    [HideInInspector]
    public SpawnPool thisPool = null;
    public GameObject[] AllProjectileClass;

    private void Awake()
    {
        thisPool = GetComponent<SpawnPool>();
    }

    public GameObject CreateProjectile(GameObject ProjectileClass, Vector3 vPos, Quaternion vRot)
    {
        Transform spawned = thisPool.Spawn(ProjectileClass, vPos, vRot);
        GameObject thisProj = (null != spawned) ? spawned.gameObject : null;

        if (null != thisProj)
        {
            thisProj.SetActive(true);
            // Sets the scale to 1 on every spawn, so a reused instance starts from unit scale
            // whatever scale it had before.
            thisProj.transform.localScale = Vector3.one;
            return thisProj.gameObject;
        }

        // Logs the requested prefab when the spawn yields nothing, then returns null.
        Debug.LogError(ProjectileClass.ToString());

        return null;
    }

    public GameObject CreateExplosion(GameObject ProjectExplosion, Vector3 vPos, Quaternion vRot)
    {
        Transform spawned = thisPool.Spawn(ProjectExplosion, vPos, vRot);
        GameObject thisExplode = (null != spawned) ? spawned.gameObject : null;
        if (null != thisExplode)
        {
            thisExplode.SetActive(true);
            return thisExplode;
        }
        return null;
    }

    /// <summary>
    /// Follows the same steps as CreateExplosion and, unlike CreateProjectile, leaves the scale as
    /// it is.
    /// </summary>
    public GameObject CreateHitFX(GameObject ProjectileClass, Vector3 vPos, Quaternion vRot)
    {
        Transform spawned = thisPool.Spawn(ProjectileClass, vPos, vRot);
        GameObject thisProj = (null != spawned) ? spawned.gameObject : null;
        if (null != thisProj)
        {
            thisProj.SetActive(true);
            return thisProj;
        }

        return null;
    }

    public void DestroyProjectile(GameObject thisProj)
    {
        thisPool.Despawn(thisProj.transform);
    }
}
