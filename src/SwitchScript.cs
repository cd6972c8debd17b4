/*
 * Loads the scene saved under the MapLastName preference, or MenuScene when no name is stored.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SwitchScript : MonoBehaviour
{
    void Awake()
    {

    }

	// Use this for initialization
	void Start ()
    {
        // 进入最后一次关卡
        string sceneName = PlayerPrefs.GetString("MapLastName", "MenuScene");
        SceneManager.LoadScene(sceneName);
    }
}
