/*
 * Creates weapons from a prefab array through the SpawnPool on the same GameObject and hands them
 * to characters. CreateWeaponByID spawns a weapon, stamps its index as WeaponID and returns it
 * inactive. GiveOrSpawnWeapon uses it to equip a character, unless the character already holds a
 * weapon of the same WeaponClass; in that case the new copy goes straight back to the pool.
 * DestroyWeapon resets a weapon, despawns it and reparents it under this object.
 */
using PathologicalGames;
using UnityEngine;

public class FactoryWeapons : MonoSingleton<FactoryWeapons>
{
    protected SpawnPool thisPool = null;
    public GameObject[] AllWeaponClass;

    private void Awake()
    {
        thisPool = GetComponent<SpawnPool>();
    }

    public Weapon GetWeaponClass(int WeapID)
    {
        WeapID = Mathf.Min(WeapID, AllWeaponClass.Length - 1);

        return AllWeaponClass[WeapID].GetComponent<Weapon>();
    }

    public int GetWeaponID(GameObject WeaponClass)
    {
        for (int i = 0; i < AllWeaponClass.Length; ++i )
        {
            // Compares names case-insensitively and returns the first match; when nothing matches
            // the method returns -1.
            if (0 == string.Compare(AllWeaponClass[i].name, WeaponClass.name, true))
            {
                return i;
            }
        }

        return -1;
    }

    public Weapon CreateWeaponByID(int WeapID)
    {
        if(-1 == WeapID)
        {
            WeapID = Random.Range(0, AllWeaponClass.Length);
        }
        // Clamps instead of wrapping: with 4 weapons, ID 9 becomes 3.
        WeapID = Mathf.Min(WeapID, AllWeaponClass.Length - 1);

        Transform spawned = thisPool.Spawn(AllWeaponClass[WeapID], Vector3.zero, Quaternion.identity);
        GameObject thisWeap = (null != spawned) ? spawned.gameObject : null;
        
        if (null != thisWeap)
        {
            thisWeap.SetActive(true);
            Weapon thisWeapComponent = thisWeap.GetComponent<Weapon>();
            if (null != thisWeapComponent)
            {
                thisWeapComponent.WeaponID = WeapID;

                // Deactivated again before returning, so the caller always receives an inactive
                // weapon.
                thisWeap.SetActive(false);

                return thisWeapComponent;
            }
        }

        return null;
    }

    public Weapon GiveOrSpawnWeapon(ACharacter thisPawn, int Value)
    {
        Weapon newWeapon = MonoSingleton<FactoryWeapons>.Instance.CreateWeaponByID(Value);
        Weapon myWeapon = thisPawn.FindWeaponType(newWeapon.WeaponClass);
        if (null != myWeapon)
        {
            // The fresh copy is not needed, so it returns to the pool and the weapon already held
            // is returned.
            MonoSingleton<FactoryWeapons>.Instance.DestroyWeapon(newWeapon);
            return myWeapon;
        }

        newWeapon.InitializeComponent();
        thisPawn.AddWeapon(newWeapon);
        if (null != newWeapon)
        {
            // Equips the new weapon only if it is not already the current one.
            if (newWeapon != thisPawn.CurrWeapon)
            {
                thisPawn.SetCurrentWeapon(newWeapon);
            }
        }

        return newWeapon;
    }

    public void DestroyWeapon(Weapon thisProj)
    {
        if(null != thisProj)
        {
            thisProj.ResetComponent();
            thisPool.Despawn(thisProj.transform);
            // Reparenting after despawn moves the weapon out from under the character that held
            // it.
            thisProj.transform.SetParent(transform);
        }
    }
}
