/*
 * The start screen restores the last player name and map index from PlayerPrefs and shows the
 * chosen map's sprite, best score and stars. The left and right buttons step through MapElems, and
 * each step refreshes the view. Play saves the name and index, then loads the scene named after
 * the map. On Android, Escape reports the exit and quits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIPanel_Start : MonoBehaviour
{
    /// <summary>
    /// Found in Awake rather than serialized, so Start can fill it because Awake runs first.
    /// </summary>
    protected InputField inName;

    [SerializeField]
    protected Button BtnPlay;
    [SerializeField]
    protected Button BtnLeft;
    [SerializeField]
    protected Button BtnRight;

    [SerializeField]
    protected Image ImgMap;
    [SerializeField]
    protected Text BestScore;
    [SerializeField]
    protected Text BestScoreCP;
    [SerializeField]
    protected Image[] BestStars;

    [System.Serializable]
    public class TMapElems
    {
        public string MapName;
        public Sprite MapSprite;
    }
    [SerializeField]
    protected TMapElems[] MapElems;
    protected int CurrIdx = 0;

    void Awake()
    {
        inName = GetComponentInChildren<InputField>();
        // timeScale is global and persists across scenes, so this restores normal speed on
        // entering the screen.
        Time.timeScale = 1f;
    }
    public void Update()
    {
        if (Application.platform == RuntimePlatform.Android
            && Input.GetKeyDown(KeyCode.Escape))
        {
            Singleton<GameAnalyticsReport>.Instance.doGameReport_Exit();
            Application.Quit();
        }
    }

    // Use this for initialization
    public void Start()
    {
        // A saved index past a shorter MapElems, e.g. after an update, falls back to the last map.
        CurrIdx = Mathf.Min((PlayerPrefs.HasKey("MapLastID")) ? PlayerPrefs.GetInt("MapLastID") : 0, MapElems.Length - 1);
        string tval = PlayerPrefs.GetString("PreviousName");
        if (0 < tval.Length)
        {
            inName.text = tval;
        }
        BtnPlay.interactable = true;
        doUpdateCurrView();
    }
    protected void doUpdateCurrView()
    {
        ImgMap.overrideSprite = MapElems[CurrIdx].MapSprite;
        // Arrows hide at the ends: with 3 maps, index 2 hides the right one and index 0 the left
        // one.
        BtnLeft.gameObject.SetActive(0 < CurrIdx);
        BtnRight.gameObject.SetActive(MapElems.Length - 1 > CurrIdx);
        // score
        string tname = MapElems[CurrIdx].MapName;
        tname += "_BestScore";
        int tscore = (PlayerPrefs.HasKey(tname)) ? PlayerPrefs.GetInt(tname) : 0 ;
        // A missing key or a score of 0 hides both score texts.
        bool tshow_v = 0 < tscore ;
        BestScore.gameObject.SetActive(tshow_v);
        BestScoreCP.gameObject.SetActive(tshow_v);
        if (tshow_v)
        {
            BestScore.text = tscore.ToString();
        }
        // star
        tname = MapElems[CurrIdx].MapName;
        tname += "_Stars";
        int tcount_v = Singleton<DataTable>.Instance.GetStar(tscore);
        for (int i = 0; i < BestStars.Length; i++)
        {
            // Image i shows when the star count exceeds i, so 2 stars shows images 0 and 1.
            BestStars[i].gameObject.SetActive(tcount_v > i);
        }
    }
    public void doBtnMapPlay()
    {
        string sceneName = MapElems[CurrIdx].MapName;
        // Start reads these keys back the next time this panel opens.
        PlayerPrefs.SetString("PreviousName", inName.text);
        PlayerPrefs.SetInt("MapLastID", CurrIdx);
        Singleton<GameAnalyticsReport>.Instance.SetCurrMap(sceneName);
        PlayerPrefs.SetString("MapLastName", sceneName);
        // Play stays off until Start runs again.
        BtnPlay.interactable = false;
        SceneManager.LoadScene(sceneName);
    }
    public void doBtnLeft()
    {
        CurrIdx--;
        // Clamping keeps CurrIdx at 0 or above even if the handler is called at the first map.
        CurrIdx = Mathf.Max(CurrIdx, 0);
        doUpdateCurrView();
    }
    public void doBtnRight()
    {
        CurrIdx++;
        CurrIdx = Mathf.Min(CurrIdx, MapElems.Length - 1);
        doUpdateCurrView();
    }
}
