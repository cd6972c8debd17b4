/*
 * Revive button whose state follows the size of the player's AllTS_Other list, polled in
 * FixedUpdate. When the count rises from zero, the button, count label and scale tween are enabled
 * and the tween replays. When the count drops to zero, they are disabled and the scale is reset.
 * Clicking calls ReviveSoldier on the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDSoldierMadeRegions : MonoBehaviour {
	[SerializeField]
	protected Button MadeSoldier=null;
	[SerializeField]
	protected Text MadeCount=null;
	[SerializeField]
	protected TweenScale MadeScale=null;
	protected AIPlayer currPlayer;
	protected int prevMadeCount;

	#region Mono
	public void FixedUpdate () {
		if (null!=currPlayer) {
			int currCount=currPlayer.AllTS_Other.Count;
			if (currCount != prevMadeCount) {
				// Trace: going from 0 to 2 enables the button and shows "x 2"; 2 to 1 only updates
				// the text; 1 to 0 disables the button and clears the text.
				if (1>prevMadeCount) {
					// need Reset, because dup death soldier
					doResetMadeButton();
				} else if (currCount==0) {
					// => 0, Disable it.
					doDisableMadeButton();
				}

				if (0<currCount) {
					MadeCount.text="x " + currCount;
				} else {
					MadeCount.text=string.Empty;
				}
				prevMadeCount=currCount;
			}
		}
	}
	#endregion

	#region Public
	// Use this for binding current player
	public void BindPlayer(AIPlayer newPlayer) {
		currPlayer=newPlayer;
		// Starting at 0 makes the first non-zero count in FixedUpdate enable the button.
		prevMadeCount=0;
		MadeSoldier.gameObject.SetActive(true);
		MadeCount.enabled=false;
		MadeSoldier.enabled=false;
		MadeScale.enabled=false;
	}

	// Use this for unbind
	public void UnbindPlayer() {
		if (null!=currPlayer) {
			currPlayer=null;
			prevMadeCount=-1;
			MadeSoldier.gameObject.SetActive(false);
		}
	}
	#endregion

	#region Events
	public void OnClicked(GameObject sender) {
		currPlayer.ReviveSoldier(false, 5);
	}
	#endregion

	#region Private
	protected void doResetMadeButton() {
		MadeSoldier.enabled=true;
		MadeCount.enabled=true;
		MadeScale.enabled=true;
		MadeScale.ResetToBeginning();
		MadeScale.PlayForward();
	}

	protected void doDisableMadeButton() {
		prevMadeCount=0;
		MadeCount.enabled=false;
		MadeSoldier.enabled=false;
		MadeScale.enabled=false;
		MadeSoldier.transform.localScale=Vector3.one;
	}
	#endregion
}
