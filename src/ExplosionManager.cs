/*
 * Collects explosion requests into a shared list of positions and spawns them in batches from a
 * coroutine. AddExplode records a position, but when merging is on it drops the request if a
 * queued position is already within MaxConstraintRadius. The coroutine started in Start waits
 * until the list is non-empty and spawns one explosion per queued position through
 * FactoryProjectiles. It then clears the list and pauses WaitTime seconds, so requests that arrive
 * during the pause gather into the next batch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExplosionManager : MonoSingleton<ExplosionManager>
{
    public GameObject ImpactExplosive = null;
    public int MaxExplosions = 0;
    public int MaxMergedExplosions = 0;

    [SerializeField]
    protected int MaxExplods = 5;
    [SerializeField]
    protected bool MergeIt = true;
    [SerializeField]
    protected float WaitTime = 0.15f;
    [SerializeField]
    protected float MaxConstraintRadius = 1.0f;

    protected List<Vector3> allExplodePos = new List<Vector3>();

    public void Start()
    {
        StartCoroutine(doDelayExplode());
    }

    public void AddExplode(Vector3 pos)
    {
        if(null == allExplodePos)
        {
            allExplodePos = new List<Vector3>();
        }
        // Counts every request, whether merged or not, and applyExplosion resets it to zero after
        // each batch.
        ++MaxExplosions;
        if(MergeIt)
        {
            int nSumExplode = allExplodePos.Count;
            for (int i = 0; i < nSumExplode; i++)
            {
                Vector3 curPos = allExplodePos[i];
                // The measure is compared against the squared radius. With the default radius of
                // 1, a measure of 0.64 is within range and the new request is dropped in favour of
                // the queued one.
                if (Vector3Extensions.SizeSquared2D(curPos - pos) <= MaxConstraintRadius * MaxConstraintRadius)
                {
                    return;
                }
            }
        }
        
        allExplodePos.Add(pos);
    }

    protected void constraintExplods()
    {
    }
    protected void applyExplosion()
    {
        foreach (Vector3 curPos in allExplodePos)
        {
            GameObject curExplode = MonoSingleton<FactoryProjectiles>.Instance.CreateExplosion(ImpactExplosive, curPos, Quaternion.identity);
            if (null != curExplode)
            {
                curExplode.SetActive(true);
            }
        }

        // Keeps the largest number of explosions spawned in any single batch.
        MaxMergedExplosions = Mathf.Max(MaxMergedExplosions, allExplodePos.Count);
        allExplodePos.Clear();
        MaxExplosions = 0;
    }

    protected IEnumerator doDelayExplode()
    {
        while(true)
        {
            yield return new WaitUntil(() => allExplodePos.Count > 0);
            applyExplosion();
            // The pause sets the merge window, because AddExplode keeps filling the list while the
            // coroutine waits here.
            yield return new WaitForSeconds(WaitTime);
        }
    }
}
