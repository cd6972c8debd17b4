/*
 * Victory panel. StartPanel activates it, turns on every star, reports the win to analytics and,
 * if a clip is assigned, plays it at the main camera's position. Continue loads the menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HUDPanel_VictoryGame : MonoBehaviour {
	[SerializeField]
	protected AudioClip VictorySound=null;
	[SerializeField]
	protected Text txtTitle=null;
	[SerializeField]
	protected Button BtnContinue=null;
	[SerializeField]
	protected Image[] imgStars=null;

	public void StartPanel() {
		this.gameObject.SetActive(true);

		// Show full stars
		foreach (var star in imgStars) {
			star.gameObject.SetActive(true);
		}

		// Made GameAnalytics Report
		Singleton<GameAnalyticsReport>.Instance.doGameVictory_Report();

		// Play Sound
		if (null!=VictorySound) {
			AudioSource.PlayClipAtPoint(VictorySound, Camera.main.transform.position, 1f);
		}
	}

	#region Events
	public void OnBtnContinue() {
		SceneManager.LoadScene("MenuScene");
	}
	#endregion
}
