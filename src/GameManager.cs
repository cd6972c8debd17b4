/*
 * Runs the round lifecycle by wiring Messenger events to the GameMode on this object, the HUD
 * singleton and analytics. Start registers the handlers, initialises the mode and HUD, then
 * broadcasts GameStart. StartGame and RestartGame let the mode spawn the player, take its
 * thisPlayer, enable camera follow and broadcast GameReady, which binds the HUD. OverGame and
 * VictoryGame stop camera follow and end the mode's round. onPlayerDie passes deaths to the mode,
 * the HUD and the mode's kick logic. Camera follow and the grayscale effect are always set to
 * opposite states together.
 */
using System;
using System.Collections;
using UnityEngine;

/*
 * 主要作用：生成、控制Actors
 * 
 * 
 */
public class GameManager : MonoSingleton<GameManager>
{
    public GameManager()
        : base()
    {
    }

    public GameMode thisGMode { get; protected set; }
    public AIPlayer thisPlayer { get; protected set; }

    void Awake()
    {
        // Start reads thisGMode, so a GameMode component must sit on the same object.
        this.thisGMode = GetComponent<GameMode>();

        //载入 手势库
        Singleton<Gesture_Library>.Instance.LoadLibrary();
    }

    // Use this for initialization
    void Start()
    {
        // Clears the Messenger's listeners before these handlers are added, so they are not
        // registered twice.
        Messenger.RemoveAllListener();
        Messenger.AddListener(MessageTypes.GameStart, StartGame);
        Messenger.AddListener(MessageTypes.GameRestart, RestartGame);
        Messenger.AddListener(MessageTypes.GameReady, ReadyGame);
        Messenger<int, int>.AddListener(MessageTypes.GameOver, this.OverGame);
        Messenger.AddListener(MessageTypes.GameVictory, this.VictoryGame);

        Messenger<AAgent, AAgent>.AddListener(MessageTypes.AgentDie, this.onAgentDie);
        Messenger<AIController, AIController>.AddListener(MessageTypes.PlayerDie, this.onPlayerDie);
        
        // The mode is initialised before GameStart is broadcast below, because StartGame spawns
        // from the spawn points and tables that InitGame loads.
        this.thisGMode.InitGame();

        MonoSingleton<GameHUD>.Instance.DoStart();//游戏UI初始

        Messenger.Broadcast(MessageTypes.GameStart);
    }

    //init
    public void StartGame()
    {
        this.thisGMode.StartGame();
        #region -- bind Camera locatrol --//
        // Taken only after the mode's StartGame, which destroys the previous player and spawns a
        // new one; setCameraFollow needs it to follow the team centre.
        this.thisPlayer = this.thisGMode.thisPlayer;
        this.setCameraFollow(true);
        #endregion

        //GameHUD
        MonoSingleton<GameHUD>.Instance.DoStartGame();

        //Analytics
        Singleton<GameAnalyticsReport>.Instance.doGameStart_Report(thisGMode.BegunPlayCount);

        // Broadcast last, so ReadyGame binds the HUD to the player set above.
        Messenger.Broadcast(MessageTypes.GameReady);
    }

    //Restart
    public void RestartGame()
    {
        this.thisGMode.RestartGame();

        #region -- bind Camera locatrol --//
        this.thisPlayer = this.thisGMode.thisPlayer;
        this.setCameraFollow(true);                
        #endregion

        //GameHUD
        MonoSingleton<GameHUD>.Instance.DoRestartGame();

        //Analytics
        Singleton<GameAnalyticsReport>.Instance.doGameStart_Report(thisGMode.BegunPlayCount);

        Messenger.Broadcast(MessageTypes.GameReady);
    }

    public void ReadyGame()
    {
        MonoSingleton<GameHUD>.Instance.DoReadyGame();
    }

    //call in "onPlayerDie()"
    public void OverGame(int PlayerLevel, int KilledCount)
    {
        //udpate camera follow
        setCameraFollow(false);

        // Same order as VictoryGame, plus the game-over panel and an analytics report with the
        // round number, the level and both kill counts.
        this.thisGMode.OverGame();

        //GameHUD
        MonoSingleton<GameHUD>.Instance.DoGameOver(PlayerLevel, KilledCount);

        //Analytics
        Singleton<GameAnalyticsReport>.Instance
            .doGameOver_Report(
                this.thisGMode.BegunPlayCount,
                PlayerLevel,
                this.thisGMode.KilledAgentCount,
                this.thisGMode.KilledAICount);
    }

    //game victory
    public void VictoryGame()
    {
        //udpate camera follow
        setCameraFollow(false);

        this.thisGMode.OverGame();

        //GameHUD
        MonoSingleton<GameHUD>.Instance.DoGameVictory();
    }

    #region -- 游戏事件监听 --//
    //call in "AAgent.onDie()"
    protected void onAgentDie(AAgent aAgent, AAgent aKiller)
    {
        if (null != aAgent)
        {
            this.thisGMode.OnAgentDie(aAgent, aKiller);
        }
    }

    //call in "AIController.Die()"
    protected void onPlayerDie(AIController aiCtrl, AIController aiKiller)
    {
        if (null != aiCtrl)
        {
            this.thisGMode.OnPlayerDie(aiCtrl, aiKiller);

            //GameHUD DO!
            MonoSingleton<GameHUD>.Instance.DoPlayerDie(aiCtrl);
        }

        // Runs after the mode's OnPlayerDie and the HUD update, so both see the controller before
        // the mode removes or queues it.
        this.thisGMode.KickPlayer(aiCtrl);
        //>
        if (aiCtrl.IsLocalControll)
        {
            //关闭视野锁定
            this.setCameraFollow(false);

            //切黑白效果            
            float currSize = Camera.main.orthographicSize;
            // Zooms out by two units of orthographic size over half a second; the mode's
            // RestartGame tweens the size back to 5.5.
            TweenOrthoSize.Begin(Camera.main.gameObject, 0.5f, currSize + 2.0f);
        }
    }
    #endregion

    #region -- Actions --//
    protected void setCameraFollow(bool isEnable)
    {
        SmoothFollow2D cmpSF2D = Camera.main.GetComponent<SmoothFollow2D>();
        if (null != cmpSF2D)
        {
            cmpSF2D.enabled = isEnable;
            // When follow is enabled the target is the player's TeamCenter, so thisPlayer must
            // already be set; disabling clears the target.
            cmpSF2D.target = (isEnable ? this.thisPlayer.TeamCenter : null);
        }

        UnityStandardAssets.ImageEffects.Grayscale cmpGS = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>();
        if (null != cmpGS)
        {
            // Grayscale is on exactly when follow is off, which gives the black-and-white view
            // after a death or at round end.
            cmpGS.enabled = !isEnable;
        }
    }
    #endregion

    #region -- Tutorial Actions ----//
    private IEnumerator doDelayAction(float dTime, Action callback)
    {
        yield return new WaitForSeconds(dTime);
        callback();
    }
    #endregion
}
