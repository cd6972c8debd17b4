using UnityEngine;

/// <summary>
/// Both methods are empty, so the component adds no behaviour.
/// </summary>
public class FlowFields : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
