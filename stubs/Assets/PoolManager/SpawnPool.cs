// Stand-in for PoolManager's SpawnPool (PathologicalGames): pools and reuses spawned instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        readonly Dictionary<GameObject, Queue<Transform>> despawned = new Dictionary<GameObject, Queue<Transform>>();
        readonly Dictionary<Transform, GameObject> prefabOf = new Dictionary<Transform, GameObject>();

        /// <summary>An active instance of the prefab: one despawned before, or a new one.</summary>
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            Queue<Transform> queue;
            if (despawned.TryGetValue(prefab, out queue))
            {
                while (queue.Count > 0)
                {
                    Transform reused = queue.Dequeue();
                    // Instances that a scene load destroyed are dropped.
                    if (null == reused) continue;
                    reused.position = pos;
                    reused.rotation = rot;
                    reused.gameObject.SetActive(true);
                    return reused;
                }
            }
            Transform inst = Instantiate(prefab, pos, rot).transform;
            prefabOf[inst] = prefab;
            return inst;
        }

        /// <summary>Deactivates the instance and keeps it for the next Spawn of its prefab.</summary>
        public void Despawn(Transform instance)
        {
            GameObject prefab;
            instance.gameObject.SetActive(false);
            if (!prefabOf.TryGetValue(instance, out prefab)) return;
            Queue<Transform> queue;
            if (!despawned.TryGetValue(prefab, out queue)) despawned[prefab] = queue = new Queue<Transform>();
            if (!queue.Contains(instance)) queue.Enqueue(instance);
        }
    }
}
