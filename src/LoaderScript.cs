/*
 * Boot scene script: Awake starts analytics, so that the map name set in Start is recorded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoaderScript : MonoBehaviour
{
    void Awake()
    {
        GameAnalyticsReport.Instance.InitReport();
    }

	// Use this for initialization
	void Start ()
    {
        // 首次启动游戏进入新手教程，之后直接返回菜单
        int isNewUser = PlayerPrefs.GetInt("NewUser", 1);
        // NewUser reads as 1 when unset and is cleared here, so only the first run loads the
        // tutorial map. Later runs load the menu unless a MenuScene object already exists.
        if (isNewUser == 1)
        {
            string sMapName = "Map_TU_00";
            PlayerPrefs.SetInt("NewUser", 0);
            PlayerPrefs.SetString("PreviousName", string.Empty);
            GameAnalyticsReport.Instance.SetCurrMap(sMapName);
            PlayerPrefs.SetInt("MapLastID", 0);
            PlayerPrefs.SetString("MapLastName", sMapName);
            SceneManager.LoadScene(sMapName);
        }
        else if (GameObject.Find("MenuScene") == null)
        {
            SceneManager.LoadScene("MenuScene");
        }
    }
}
