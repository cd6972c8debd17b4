/*
 * Floating "+ N" label. Start tweens it 64 units upward over one second from wherever it sits at
 * that moment, SetPosition puts it at a world point's screen position, and SetValue writes the
 * number.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDBonusBar : MonoBehaviour {
	protected Text TextValue;

	private void Awake() {
		TextValue=this.GetComponentInChildren<Text>();
	}

	// Use this for initialization
	public void Start () {
		Vector3 to=this.transform.position + Vector3.up * 64;
		TweenPosition tp=TweenPosition.Begin(this.gameObject, 1.0f, to, true);
		tp.from=this.transform.position;
	}

	public void SetPosition(Vector3 newPos) {
		this.transform.position = Camera.main.WorldToScreenPoint(newPos);
	}

	public void SetValue(int newValue) {
		TextValue.text="+ "+ newValue;
	}
}
