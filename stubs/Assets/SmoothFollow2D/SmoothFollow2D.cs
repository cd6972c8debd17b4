// Stand-in for the community SmoothFollow2D script: eases its camera toward the target's x and z.
using UnityEngine;

public class SmoothFollow2D : MonoBehaviour
{
    public Transform target;
    public float smoothTime = 0.3f;

    void Update()
    {
        if (null == target) return;
        Vector3 p = transform.position;
        float k = smoothTime > 0f ? Mathf.Min(1f, Time.deltaTime / smoothTime) : 1f;
        p.x += (target.position.x - p.x) * k;
        p.z += (target.position.z - p.z) * k;
        transform.position = p;
    }
}
