/*
 * Abstract base for the game modes, holding spawn points, controllers, the local player, kill
 * counters and round counters. InitGame gathers every SpawnPoint in the scene, loads data tables
 * and resets fields. StartGame marks play as begun and calls RestartGame, which subclasses
 * override to spawn the player. Subclasses supply spawn-point choice, death handling and kicking.
 * They reuse RestartPlayer to place and respawn controllers and doBotSpawn to create them with a
 * team ID and skin color. randomSkinColor keeps AI colors apart from the local player's color
 * stored in crPlayer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameDefine;

//游戏模式-基类
public abstract class GameMode : MonoEnhance
{
    public bool bTeamGame = false;

    #region --property
    public List<SpawnPoint> AllSpawnPoss { get; protected set; }

    public List<AIController> AllControllers { get; protected set; }

    //玩家player
    public AIPlayer thisPlayer { get; protected set; }

    //AI数量
    public int KilledAICount { get; protected set; }

    public int KilledAgentCount { get; protected set; }

    //总玩数 ：外部传入（读档）
    public int TotalBegunPlayCount { get; protected set; }

    //当前第几局
    public int BegunPlayCount { get { return begunPlayCount; } }
    #endregion

    #region -- inspector -- 
    [SerializeField]
    protected GameObject PrefabPlayer;//玩家预制

    [SerializeField]
    protected GameObject PrefabOther;//AI预制

    [SerializeField]
    protected GameObject AllPawnContainer;//所有角色根节点

    /// <summary>
    /// Local player's color; any AI color equal to it is skipped. InitGame sets it to black, and it
    /// is overwritten when the local player spawns.
    /// </summary>
    protected Color crPlayer;

    /// <summary>
    /// Running index into the AI color source. InitGame starts it at a random value from 0 to 9,
    /// and every AI color drawn advances it.
    /// </summary>
    protected int currSkinIdx;
    #endregion

    protected bool hasBegunPlay = false;
    protected DateTime lastInterval;
    /// <summary>
    /// Zero-based round number: StartGame sets it to -1, the RestartGame it calls raises it to 0,
    /// and each later restart adds one.
    /// </summary>
    protected int begunPlayCount;

    //初始机器人
    public abstract void InitBots();

    protected abstract SpawnPoint getSpawnPoint(int teamID, bool isLocalCtl);

    //角色die
    public abstract void OnAgentDie(AAgent aAgent, AAgent aKiller);

    //控制器Die
    public abstract void OnPlayerDie(AIController aiCtrl, AIController aiKiller);

    //remove player call in OnplayerDie()
    protected abstract void doKickPlayer(AIController aiCtrl);

    public virtual void InitGame()
    {
        #region -- field --
        //#test 创建重生点
        this.AllSpawnPoss = new List<SpawnPoint>();
        SpawnPoint[] spAllArry = GameObject.FindObjectsOfType<SpawnPoint>();
        foreach (var item in spAllArry)
        {
            this.AllSpawnPoss.Add(item);
        }

        // 初始数据
        Singleton<TReasearch_DataTable>.Instance.LoadAllTable();

        //起始位置
        MonoSingleton<NavigationManager>.Instance.LoadPrecache();

        this.AllControllers = new List<AIController>();
        KilledAICount = 0;
        KilledAgentCount = 0;

        //check color
        this.currSkinIdx = UnityEngine.Random.Range(0, 10);
        this.crPlayer = Color.black;

        //bind from analytics
        this.hasBegunPlay = false;
        this.TotalBegunPlayCount = Singleton<DataTable>.Instance.GetTotalBegunPlayCount();
        #endregion
    }

    public virtual void StartGame()
    {
        this.hasBegunPlay = true;
        this.begunPlayCount = -1;
        // Called through virtual dispatch, so a subclass's RestartGame runs and spawns the player
        // for the first round as well.
        RestartGame();
    }

    public virtual void RestartGame()
    {
        this.begunPlayCount += 1;
        // Running total kept across sessions: read from DataTable in InitGame and written back on
        // every start and restart.
        this.TotalBegunPlayCount += 1;
        //save
        Singleton<DataTable>.Instance.SetTotalBegunPlayCount(this.TotalBegunPlayCount);

        //reset field
        this.KilledAICount = 0;
        this.KilledAgentCount = 0;

        this.lastInterval = System.DateTime.Now;

        // Resets the camera's orthographic size to 5.5 over half a second, undoing the zoom-out
        // applied when the local player dies.
        TweenOrthoSize.Begin(Camera.main.gameObject, 0.5f, 5.5f);
    }

    public virtual void OverGame()
    {

    }

    //重生某角色
    public virtual void RestartPlayer(AIController aiCtrl)
    {
        //> over all respawn action
        if (!aiCtrl.IsNeutralControll)
        {
            // Neutral controllers skip relocation. For others, an AIPlayer's own team spawn point
            // comes first, and the mode's getSpawnPoint decides only when there is none.
            SpawnPoint sp = null;
            AIPlayer aiP = aiCtrl as AIPlayer;
            if (null != aiP)
            {
                sp = aiP.TeamSP;
            }
            if( null == sp )
            {
                sp = getSpawnPoint(aiCtrl.TeamID,aiCtrl.IsLocalControll);
            }            
            if (null != sp)
            {
                //> reset location
                aiCtrl.Location = sp.GetSpawnPos();
            }
        }

        // If no spawn point was found, the controller respawns at its current Location.
        aiCtrl.Respawn();
    }

    public virtual void KickPlayer(AIController aiCtrl)
    {
        doKickPlayer(aiCtrl);
    }

    //设置角色皮肤
    protected Color randomSkinColor(int TeamID, bool isLocalPlayer)
    {
        Color currColor = Color.white;
        
        //if -> Player
        if (isLocalPlayer)
        {
            currColor = Singleton<DataTable>.Instance.RandomPlayerColor();
        }
        //AI
        else
        {
            while (true)
            {
                // The post-increment moves the index on every attempt, so a color that matches the
                // player's is passed over and the next one is tried.
                currColor = Singleton<DataTable>.Instance.RandomAIColor(this.currSkinIdx++);
                if (currColor != this.crPlayer)
                {
                    break;
                }
            }
        }

        return currColor;
    }

    #region -- bot spawn ---//
    protected virtual Color getSkinColor(int TeamID, bool isLocalPlayer)
    {
        return randomSkinColor(TeamID, isLocalPlayer);
    }

    //机器人出生
    protected virtual AIController doBotSpawn(int TeamID, bool isLocalPlayer)
    {
        // Created at the origin; callers place it afterwards through RestartPlayer.
        GameObject gB = GameObject.Instantiate(isLocalPlayer ? PrefabPlayer : PrefabOther, Vector3.zero, Quaternion.identity) as GameObject;
        if (null != gB)
        {
            gB.SetActive(true);
            AIController refAIctrl = gB.GetComponent<AIController>();

            if (null != this.AllPawnContainer)
            {//同一父节点
                // Passing false for worldPositionStays keeps the local transform as spawned when
                // parenting under the container.
                refAIctrl.transform.SetParent(this.AllPawnContainer.transform, false);
            }

            refAIctrl.TeamID = TeamID;
            refAIctrl.TeamColor = getSkinColor(TeamID, isLocalPlayer);
            if (isLocalPlayer)
            {
                // Stored so that AI colors drawn later by randomSkinColor avoid the player's
                // color.
                this.crPlayer = refAIctrl.TeamColor;
            }

            return refAIctrl;
        }
        return null;
    }
    #endregion
}
