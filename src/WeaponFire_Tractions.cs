using UnityEngine;

/// <summary>
/// No behaviour yet.
/// </summary>
public class WeaponFire_Tractions : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
