/*
 * Spawns barrack prefabs at the Waypos markers found under three parent transforms and parents
 * each copy to this object, at height 0. Base markers get PrefabObjs[0] exactly on the marker.
 * Random12 markers get index 0 or 1, and Random23 markers get index 1 or 2, each moved by a random
 * offset within SpawnRadius. Every spawned ABarrack is given EnableLost. MakeProduce runs from
 * Awake when PlayOnStart is set; otherwise it must be called directly.
 */
using UnityEngine;

public class BarrackClusterBuilder : MonoBehaviour
{
    [SerializeField]
    protected GameObject[] PrefabObjs = null;

    [SerializeField]
    protected Transform BaseWP = null;

    [SerializeField]
    protected Transform Random12 = null;

    [SerializeField]
    protected Transform Random23 = null;

    [SerializeField]
    protected bool PlayOnStart = true;

    [SerializeField]
    protected float SpawnRadius = 3;

    [SerializeField]
    protected bool EnableLost = true;

    #region __MONOBEHAVIOUR__
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake()
    {
        if(PlayOnStart)
        {
            MakeProduce();
        }
    }
    #endregion

    #region __PUBLICS__
    public void MakeProduce()
    {
        // GetComponentsInChildren also returns a Waypos on BaseWP itself, not only on its
        // children.
        Waypos[] bases = BaseWP.GetComponentsInChildren<Waypos>();
        foreach(Waypos each in bases)
        {
            spawnOneBaseUnit(
                each.transform.position.x,
                each.transform.position.z);
        }

        Waypos[] rnd12 = Random12.GetComponentsInChildren<Waypos>();
        foreach (Waypos each in rnd12)
        {
            // IDs 0..1 mean PrefabObjs needs at least two entries here, and at least three for the
            // Random23 pass.
            spawnOneUnit(
                each.transform.position.x,
                each.transform.position.z, 0, 1);
        }

        Waypos[] rnd23 = Random23.GetComponentsInChildren<Waypos>();
        foreach (Waypos each in rnd23)
        {
            spawnOneUnit(
                each.transform.position.x,
                each.transform.position.z, 1, 2);
        }
    }
    #endregion

    #region __PRIVATES__
    private void spawnOneBaseUnit(float x, float y)
    {
        // The second argument is used as the world Z coordinate.
        Vector3 spawnP = new Vector3(x, 0, y);
        GameObject newO = GameObject.Instantiate(
            PrefabObjs[0],
            spawnP, Quaternion.identity, transform) as GameObject;
        if(null != newO)
        {
            ABarrack bar = newO.GetComponent<ABarrack>();
            if(null != bar)
            {
                bar.SetForceEnableLost(EnableLost);
            }
        }
    }

    private void spawnOneUnit(float x, float y, int minID, int maxID)
    {
        Vector3 spawnP = new Vector3(x, 0, y);
        // insideUnitCircle lies in XY, so its Y is applied to world Z, keeping the offset flat on
        // the ground.
        Vector2 rdV = Random.insideUnitCircle * SpawnRadius;
        spawnP.x += rdV.x; spawnP.z += rdV.y;

        // The integer Random.Range excludes its maximum, hence the +1; for minID 1 and maxID 2 it
        // calls Range(1, 3) and picks 1 or 2.
        int pfID = Random.Range(minID, maxID + 1);

        GameObject newO = GameObject.Instantiate(
            PrefabObjs[pfID],
            spawnP, Quaternion.identity, transform) as GameObject;
        if(null != newO)
        {
            ABarrack bar = newO.GetComponent<ABarrack>();
            if (null != bar)
            {
                bar.SetForceEnableLost(EnableLost);
            }
        }
    }
    #endregion
}
