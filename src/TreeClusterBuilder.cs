/*
 * Scatters tree prefabs over the XZ extent of each WorldAreas transform, using its localScale as
 * the size of the area. In border mode every point of a 1-unit grid gets one tree exactly on the
 * point, and the limit on trees does not apply. Otherwise the grid uses SpawnSpan and is shuffled.
 * Points inside any IgnorePointGOs range, or whose jitter box touches a collider in IgnoreSetGOs,
 * are skipped. The rest get a jittered tree until TotalSpawnedUnits is reached for that area.
 * MakeProduce runs from Start when PlayOnStart is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreeClusterBuilder : MonoBehaviour
{
    [SerializeField]
    protected GameObject[] PrefabObjects = null;

    [SerializeField]
    protected List<Transform> WorldAreas = null;


    [SerializeField]
    protected bool isBorderTile = false;

    [SerializeField]
    protected List<Transform> IgnoreSetGOs = null;

    [SerializeField]
    protected List<SpawnPoint> IgnorePointGOs = null;

    #region __PROTECTEDS__
    /// <summary>
    /// Trees counted against TotalSpawnedUnits; it is reset at the start of each grid area, so the
    /// limit applies per area.
    /// </summary>
    protected int numberOfUnits;
    /// <summary>
    /// Counts every tree spawned, border trees included; nothing here resets it.
    /// </summary>
    protected int totalNumberOfUnits;
    #endregion

    #region __SERIALIZE__
    [SerializeField]
    protected bool PlayOnStart = true;

    [SerializeField]
    protected int TotalSpawnedUnits = 1000;

    [SerializeField]
    protected float SpawnSpan = 1.0f;

    [SerializeField]
    protected float SpawnRadius = 1.0f;

    [SerializeField]
    protected float RatioLargeTree = 10;
    [SerializeField]
    protected float RatioMediumTree = 20;
    #endregion

    #region __MONOBEHAVIOUR__
    // Use this for initialization
    void Start()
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
        if(isBorderTile)
        {
            foreach (Transform each in WorldAreas)
            {
                makeBorderTiles(each);
            }
        }
        else
        {
            foreach (Transform each in WorldAreas)
            {
                makeGridTiles(each);
            }
        }
    }
    #endregion

    #region __PRIVATES__
    protected List<Vector3> genEmptyGridTiles(Transform WorldTrans, bool isBorder)
    {
        List<Vector3> broadTiles = new List<Vector3>();

        // The half size is truncated to an int, e.g. localScale.x 10.7 gives 5, so X runs from -5
        // to 5.
        int halfX = (int)(WorldTrans.localScale.x * 0.5f);
        int halfZ = (int)(WorldTrans.localScale.z * 0.5f);

        #region __Broad Tiles__
        float startX = WorldTrans.position.x;
        float startZ = WorldTrans.position.z;

        // Border grids always use a 1-unit step, so with integer half sizes both edges are
        // reached: 11 columns for a half size of 5.
        float brdSpanSpace = (true == isBorder) ? 1.0f : SpawnSpan;

        // SpawnSpan must be above zero for these loops to advance; a span that does not divide the
        // half size stops short of the far edge, e.g. 0.3 from -5 ends at 4.9.
        for (float posZ = -halfZ; posZ <= halfZ; posZ += brdSpanSpace)
        {
            for (float posX = -halfX; posX <= halfX; posX += brdSpanSpace)
            {
                broadTiles.Add(new Vector3(
                    startX + posX,
                    0, startZ + posZ));
            }
        }

        // Shuffle all tiles...
        if (false == isBorder)
        {
            // The shuffle makes the TotalSpawnedUnits limit remove random points rather than the
            // last rows.
            MathUtility.RandomShuffle(ref broadTiles);
        }

        #endregion
        return broadTiles;
    }

    protected List<Collider> getIgnoreColliders()
    {
        List<Collider> ignoreList = new List<Collider>();

        foreach (Transform each in IgnoreSetGOs)
        {
            int SetNum = each.childCount;
            // Only direct children are checked, and only the first Collider on each child is used.
            for (int i = 0; i < SetNum; i++)
            {
                Transform soloT = each.GetChild(i);
                if (null != soloT && null != soloT.GetComponent<Collider>())
                {
                    ignoreList.Add(soloT.GetComponent<Collider>());
                }
            }
        }

        return ignoreList;
    }

    protected void makeBorderTiles(Transform WorldTrans)
    {
        List<Vector3> broadTiles = genEmptyGridTiles(WorldTrans, true);
        foreach (Vector3 each in broadTiles)
        {
            spawnOneUnit(each.x, each.z, false);
        }
    }

    protected void makeGridTiles(Transform WorldTrans)
    {
        List<Vector3> broadTiles = genEmptyGridTiles(WorldTrans, false);
        List<Collider> ignoreList = getIgnoreColliders();

        #region __Make Grid Tile, and place a building.__
        // Iterate every broad tile...
        numberOfUnits = 0;
        int totalUnits = broadTiles.Count;
        foreach (Vector3 each in broadTiles)
        {
            // Skipped points do not count, so the area can still reach the limit from later
            // points.
            if (numberOfUnits >= TotalSpawnedUnits)
                break; // Force break.
            bool ifIgnore = false;

            #region __Check each spawn point.__
            foreach (SpawnPoint sP in IgnorePointGOs)
            {
                if (sP.InRange(each))
                {
                    ifIgnore = true;
                    break;
                }
            }

            if (ifIgnore)
                continue; // next!
            #endregion

            #region __Check Ignore Set.__
            // A cube with half-size SpawnRadius encloses every jittered position spawnOneUnit can
            // choose, so a point is rejected if any possible tree position could overlap an
            // ignored collider.
            Bounds thisB = new Bounds(each, Vector3.one * this.SpawnRadius * 2);

            ifIgnore = false;
            foreach (Collider ignC in ignoreList)
            {
                if (ignC.bounds.Contains(each) || thisB.Intersects(ignC.bounds))
                {
                    ifIgnore = true;
                    break;
                }
            }
            #endregion

            if (!ifIgnore)
            {
                spawnOneUnit(each.x, each.z);
            }
        }
        #endregion
    }

    /// <summary>
    /// addNumber false (border mode) places the tree exactly on the point and leaves numberOfUnits
    /// unchanged.
    /// </summary>
    private void spawnOneUnit(float x, float y, bool addNumber = true)
    {
        Vector3 spawnP = new Vector3(x, 0, y);
        if (true == addNumber)
        {
            Vector2 rdV = Random.insideUnitCircle * SpawnRadius;
            spawnP.x += rdV.x; spawnP.z += rdV.y;
        }

        #region Choose tree size.
        // Both arguments are int literals, so the roll is an integer from 1 to 99. With the
        // defaults 10 and 20, rolls 1–9 give a large tree, 10–19 a medium one, and 20–99 a small
        // one.
        float chooseCDT = Random.Range(1, 100);
        #endregion
        #region Choose a prefab.
        int selectID = Random.Range(0, PrefabObjects.Length);
        #endregion

        GameObject newO = GameObject.Instantiate(
            PrefabObjects[selectID],
            spawnP, Quaternion.identity, transform) as GameObject;

        if(chooseCDT < RatioLargeTree) // LargeSize....
        {
            // The float Random.Range includes both ends, so neighbouring size bands can share
            // their boundary value.
            newO.transform.localScale = Vector3.one * Random.Range(1.6f, 2.0f);
        }
        else if (chooseCDT < RatioMediumTree) // MediumSize....
        {
            newO.transform.localScale = Vector3.one * Random.Range(1.2f, 1.6f);
        }
        else // SmallSize....
        {
            newO.transform.localScale = Vector3.one * Random.Range(0.8f, 1.2f);
        }

        // Add 1, when it meets a condition
        if(true == addNumber)
        {
            ++numberOfUnits;
        }
        // Total number of units.
        ++totalNumberOfUnits;
    }
    #endregion
}
