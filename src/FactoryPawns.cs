/*
 * Creates characters from the pawn and hero prefab arrays through the SpawnPool on the same
 * GameObject. An ID of -1 picks a random entry, and larger IDs wrap around with modulo. The
 * spawned ACharacter is activated and given an AvatarID, which for heroes is offset by BaseHeroID.
 * GetPawnClass reads a prefab's component without spawning anything, clamping IDs past the end to
 * the last entry.
 */
using PathologicalGames;
using UnityEngine;

public class FactoryPawns : MonoSingleton<FactoryPawns>
{
    protected SpawnPool thisPool = null;
    public GameObject[] AllPawnClass;
    public GameObject[] AllHerosClass;

    [SerializeField]
    protected int BaseHeroID = 100;

    private void Awake()
    {
        thisPool = GetComponent<SpawnPool>();
    }

    public ACharacter GetPawnClass(int PawnID)
    {
        PawnID = Mathf.Min(PawnID, AllPawnClass.Length - 1);

        return AllPawnClass[PawnID].GetComponent<ACharacter>();
    }

    public ACharacter CreateHerosByID(int HeroID, Vector3 newPos, Quaternion newRot)
    {
        if (-1 == HeroID)
        {
            // The integer overload of Random.Range excludes its upper bound, so the result is
            // always a valid index.
            HeroID = Random.Range(0, AllHerosClass.Length);
        }

        // Wraps IDs that run past the end: with 3 heroes, ID 4 becomes 1.
        HeroID %= AllHerosClass.Length;

        GameObject newHero = thisPool.Spawn(AllHerosClass[HeroID], newPos, newRot).gameObject;
        if (null != newHero)
        {
            newHero.SetActive(true);
            ACharacter thisHero = newHero.GetComponent<ACharacter>();
            if (null != thisHero)
            {
                // With the default BaseHeroID of 100, hero index 1 gets AvatarID 101.
                thisHero.AvatarID = HeroID + BaseHeroID;
                return thisHero;
            }
        }

        return null;
    }

    public ACharacter CreatePawnByID(int PawnID, Vector3 newPos, Quaternion newRot)
    {
        if (-1 == PawnID)
        {
            PawnID = Random.Range(0, AllPawnClass.Length);
        }

        PawnID %= AllPawnClass.Length;

        GameObject newPawn = thisPool.Spawn(AllPawnClass[PawnID], newPos, newRot).gameObject;
        if (null != newPawn)
        {
            newPawn.SetActive(true);
            ACharacter thisPawn = newPawn.GetComponent<ACharacter>();
            if (null != thisPawn)
            {
                // Pawns keep the raw array index as their AvatarID, with no offset.
                thisPawn.AvatarID = PawnID;
                return thisPawn;
            }
        }

        return null;
    }

    public GameObject CreateByPrefab(GameObject objectPrefab, Vector3 newPos, Quaternion newRot)
    {
        // Spawns any prefab without activating it or reading its components.
        Transform newInstance = thisPool.Spawn(objectPrefab, newPos, newRot);
        if (null != newInstance)
        {
            return newInstance.gameObject;
        }

        return null;
    }

    public void Despawn(GameObject objectToDestroy)
    {
        thisPool.Despawn(objectToDestroy.transform);
    }
}
