/*
 * Ensures an object named SpawnPool exists. The prefab is instantiated and renamed only when no
 * object with that name is found, so later searches by name find it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
    [SerializeField] private GameObject spawnPoolPrefab;

    void Awake()
    {
        GameObject pool = GameObject.Find("SpawnPool");
        if (null == pool)
        {
            Instantiate(spawnPoolPrefab, Vector3.zero, Quaternion.identity).name = "SpawnPool";
        }
    }
}
