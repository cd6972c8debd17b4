/*
 * Shows, hides and binds the in-game HUD regions and the end-of-round panels as the game flow
 * calls it. A round runs DoStartGame or DoRestartGame, which show the regions and record the start
 * time. DoReadyGame then binds every region to the manager's current player. DoGameOver or
 * DoGameVictory hide the regions and open a panel. DoPlayerDie unbinds and hides the HUD only for
 * the locally controlled player. The score and formation regions and both panels are null-checked,
 * while the level and research regions are used without a check.
 */
using UnityEngine;
using System;
using System.Collections;
using GameDefine;

public class GameHUD : MonoSingleton<GameHUD>
{
    public GameObject UILayer;
    public HUDScoreRegion hudScoreRegion;
    public HUDLevelRegions hudLevelRegion;
    public HUDResearchRegions hudResearchRegions; //科技树
    public HUDFormationRegions hudFormationRegion;
    public HUDPanel_OverGame hudPanelOverGame;
    public HUDPanel_VictoryGame hudPanelVictoryGame;

    /// <summary>
    /// Start time of the current round, set by DoStartGame and DoRestartGame; DoGameOver subtracts
    /// it from the current time to get the round's play time.
    /// </summary>
    DateTime lastInterval;

	// Use this for initialization
    public void DoStart()
    {
        doShowHUD(false);
	}
	
    protected void doShowHUD(bool isShow)
    {
        if(null != hudScoreRegion){
            hudScoreRegion.gameObject.SetActive(isShow);
        }
        hudLevelRegion.gameObject.SetActive(isShow);
        hudResearchRegions.gameObject.SetActive(isShow);
        if(null != hudFormationRegion){
            // Set to false whatever isShow is, so showing the HUD still leaves the formation
            // region hidden.
            hudFormationRegion.gameObject.SetActive(false);
        }
    }

    //GameStart
    public void DoStartGame()
    {
        doShowHUD(true);

        // Runs after the research region's object has been activated above, so the round starts
        // with that region's own show state turned off.
        hudResearchRegions.setShowOrNO(false);

        if (null != hudPanelOverGame)
        {
            hudPanelOverGame.gameObject.SetActive(false);
        }
        if (null != hudPanelVictoryGame)
        {
            hudPanelVictoryGame.gameObject.SetActive(false);
        }

        this.lastInterval = System.DateTime.Now;
    }

    //GameReady
    public void DoReadyGame()
    {
        // Read from the manager, which sets thisPlayer before GameReady is broadcast, so the
        // regions bind to the player spawned for this round.
        AIPlayer thisPlayer = GameManager.Instance.thisPlayer;
        if (null != hudScoreRegion)
        {
            hudScoreRegion.BindPlayer(thisPlayer);
        }
        hudLevelRegion.BindPlayer(thisPlayer);
        hudResearchRegions.BindPlayer(thisPlayer);
        if (null != hudFormationRegion)
        {
            hudFormationRegion.BindPlayer(thisPlayer);
        }
    }

    //GameRestart
    public void DoRestartGame()
    {
        doShowHUD(true);

        hudResearchRegions.setShowOrNO(false);

        if (null != hudPanelOverGame)
        {
            hudPanelOverGame.gameObject.SetActive(false);
        }
        if (null != hudPanelVictoryGame)
        {
            hudPanelVictoryGame.gameObject.SetActive(false);
        }

        this.lastInterval = System.DateTime.Now;
    }

    //GameVictory
    public void DoGameVictory()
    {
        doShowHUD(false);
        if (null != hudPanelVictoryGame)
        {
            hudPanelVictoryGame.StartPanel();
        }
    }

    //GameOver
    public void DoGameOver(int PlayerLevel, int KilledCount)
    {
        AIPlayer thisPlayer = GameManager.Instance.thisPlayer;
        ScoreComponent scCmp = thisPlayer.ScoreComp;
        bool IsNewRecord = scCmp.IsNewRecord;

        doShowHUD(false);
        if (null != hudPanelOverGame)
        {
            // The elapsed time is measured from the last DoStartGame or DoRestartGame to now.
            hudPanelOverGame.StartPanel(
                IsNewRecord,
                scCmp.CurrentScore,
                KilledCount,
                System.DateTime.Now - this.lastInterval);
        }
    }


    public void DoPlayerDie(AIController aiCtrl)
    {
        // Deaths of controllers that are not local leave the HUD untouched.
        if ((null != aiCtrl) && aiCtrl.IsLocalControll)
        {
            doUnbindPlayer();

            doShowHUD(false);
        }
    }

    //解除绑定
    protected void doUnbindPlayer()
    {
        if (null != hudScoreRegion)
        {
            hudScoreRegion.UnbindPlayer();
        }
        hudLevelRegion.UnbindPlayer();
        hudResearchRegions.UnbindPlayer();
        if (null != hudFormationRegion)
        {
            hudFormationRegion.UnbindPlayer();
        }
    }

    #region -- Tutorial Actions ----//
    private void onLowBloodWarning(bool show)
    {
    }

    private IEnumerator doDelayAction(float dTime, Action callback)
    {
        yield return new WaitForSeconds(dTime);
        callback();
    }
    #endregion

}
