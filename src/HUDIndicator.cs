/*
 * DoStart rewinds every assigned alpha and position tween and plays it forward, so the indicator
 * animation replays from the start on each call.
 */
using UnityEngine;

public class HUDIndicator : MonoBehaviour {
	[SerializeField]
	protected TweenAlpha[] twas;
	[SerializeField]
	protected TweenPosition[] twps;

	public void DoStart() {
		foreach (var t in twas) {
			t.ResetToBeginning();
			t.PlayForward();
		}

		foreach (var p in twps) {
			p.ResetToBeginning();
			p.PlayForward();
		}
	}
}
