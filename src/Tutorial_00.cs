using UnityEngine;

/// <summary>
/// Empty behaviour; attaching it changes nothing.
/// </summary>
public class Tutorial_00 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
