/*
 * Game-over panel. StartPanel activates it, hides the new-record badge and all stars, then fills
 * in score and kills, shows and reports the badge when asked, and lights stars for the score's
 * rating. Each button reports to analytics and then loads the menu scene, broadcasts a restart, or
 * opens an external page.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class HUDPanel_OverGame : MonoBehaviour {
	[SerializeField]
	protected AudioClip VictorySound=null;
	[SerializeField]
	protected Text txtTitle=null;
	[SerializeField]
	protected Button BtnReplay=null;
	[SerializeField]
	protected Button BtnHome=null;
	[SerializeField]
	protected Text txtCurrScore=null;
	[SerializeField]
	protected Text txtKilled=null;
	[SerializeField]
	protected Image imgNewRecord=null;
	[SerializeField]
	protected Image[] imgStars=null;

	public void StartPanel(bool isNewRecord, int currScore, int killNums, TimeSpan survivalTime) {
		this.gameObject.SetActive(true);
		imgNewRecord.gameObject.SetActive(false);
		// setScoreStar only switches stars on, so without this reset, stars lit by an earlier call
		// would stay visible.
		foreach (var star in imgStars) {
			star.gameObject.SetActive(false);
		}
		
		txtCurrScore.text="" + currScore;
		if (isNewRecord) {
			imgNewRecord.gameObject.SetActive(true);
			Singleton<GameAnalyticsReport>.Instance.doReport_NewRecord();
		}
		txtKilled.text="" + killNums;
		setScoreStar(currScore);
		setSurvivalTime(survivalTime);
	}
	#region Events
	public void OnBtnHome() {
		Singleton<GameAnalyticsReport>.Instance.doReport_MapHome();
		SceneManager.LoadScene("MenuScene");
	}

	public void OnBtnReplay() {
		Singleton<GameAnalyticsReport>.Instance.doReport_MapReplay();
		Messenger.Broadcast(MessageTypes.GameRestart);
	}

	public void OnBtnRating() {
		Singleton<GameAnalyticsReport>.Instance.doReport_OpenURL();
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.privifen.shooter");
	}
	#endregion

	#region Private
	protected void setScoreStar(int currScore) {
		// Stars are lit cumulatively: a rating of 2 turns on the first two images. imgStars needs
		// at least three entries.
		int stars=Singleton<DataTable>.Instance.GetStar(currScore);
		if (1<=stars) {
			imgStars[0].gameObject.SetActive(true);
		}
		if (2<=stars) {
			imgStars[1].gameObject.SetActive(true);
		}
		if (3<=stars) {
			imgStars[2].gameObject.SetActive(true);
		}

		// Save to player pref
		string ppKey=PlayerPrefs.GetString("MapLastName");
		ppKey += "_Stars";
		PlayerPrefs.SetInt(ppKey, stars);
	}

	protected void setSurvivalTime(TimeSpan survivalTime) {

	}
	#endregion
}
