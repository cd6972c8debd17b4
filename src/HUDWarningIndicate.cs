using UnityEngine;

/// <summary>
/// Both methods are empty, so this component has no effect.
/// </summary>
public class HUDWarningIndicate : MonoBehaviour {
	#region Mono
	// Use this for initialization
	void Start () {

	}
	#endregion

	#region Public
	// Update is called once per frame
	void Update () {
	}
	#endregion
}
