/*
 * Shows the bound player's current score. BindPlayer subscribes to the score component's change
 * event and calls the handler once to fill the text, and UnbindPlayer unsubscribes and clears both
 * references.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDScoreRegion : MonoBehaviour {
	[SerializeField]
	protected Text scoreText=null;

	protected AIPlayer currPlayer;
	protected ScoreComponent currScoreComp;

	#region Public
	public void BindPlayer(AIPlayer newPlayer) {
		currPlayer=newPlayer;
		currScoreComp=currPlayer.ScoreComp;
		currScoreComp.OnNotify_ScoreChanged+=OnNotify_ScoreChanged;
		OnNotify_ScoreChanged(currPlayer, currScoreComp.CurrentScore, currScoreComp.BestScore);
	}

	public void UnbindPlayer() {
		if (null!=currPlayer) {
			currScoreComp.OnNotify_ScoreChanged-=OnNotify_ScoreChanged;
			currPlayer=null;
			currScoreComp=null;
		}
	}
	#endregion

	#region Private
	protected void OnNotify_ScoreChanged(AController thisCtl, int Value, int BestValue) {
		if (null!=currPlayer && null!=scoreText) {
			scoreText.text=""+Value;
		}
	}
	#endregion
}
