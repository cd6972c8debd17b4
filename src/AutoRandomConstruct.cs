/*
 * On wake, hides every listed prefab object and then shows one picked at random, so exactly one
 * stays active; a null or empty list changes nothing.
 */
using System;
using UnityEngine;

public class AutoRandomConstruct : MonoBehaviour {

    [SerializeField]
    protected GameObject[] PrefabObjs;

    public void Awake()
    {
        if(null != PrefabObjs && 0 < PrefabObjs.Length)
        {
            foreach (var go in PrefabObjs)
            {
                go.SetActive(false);
            }
            // The int overload of Random.Range excludes its upper bound, so every index from 0 to
            // Length - 1 can be picked.
            int NewRole = UnityEngine.Random.Range(0, PrefabObjs.Length);
            PrefabObjs[NewRole].SetActive(true);
        }
    }
}
