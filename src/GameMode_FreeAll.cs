/*
 * Free-for-all mode with one local player and a pool of bots and neutral creatures that come back
 * after death. InitGame builds a fixed color table with one entry per team ID. StartGame spawns
 * the first bots in three size types and starts doBotRespawn. doKickPlayer queues killed bots and
 * neutrals instead of destroying them. The respawn coroutine then returns them to spawn points at
 * intervals and re-levels bots against the player's current level. The local player's death only
 * schedules a GameOver broadcast.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameDefine;

/// <summary>
/// 全自由战斗模式
/// </summary>
public class GameMode_FreeAll : GameMode
{
    //random
    protected int spawnPosIdx;
    //颜色统一化
    protected List<Color> allSkinColors;

    //AI重生 队列
    protected List<AIController> RegenAIQueues;

    //中立生物重生 队列
    protected List<AINeutral> RegenNeutralQueues;

    //当前组队计数
    protected int currTeamID = -1;

    //记录player 出生位置
    protected int playerSpawnIdx = -1;

    //#test
    [SerializeField]
    protected int MaxEnemiesNums = 31;
    //#test
    [SerializeField]
    protected int InitialEnemiesNums = 4;

    //#test
    [SerializeField]
    protected float RegenerationTime = 5.0f;

    #region -- implement from base --
    public override void InitGame()
    {
        base.InitGame();

        allSkinColors = new List<Color>();

        //for random init spawn position
        this.spawnPosIdx = UnityEngine.Random.Range(0, this.AllSpawnPoss.Count);
        // -1 means no player spawn index is recorded yet, so getSpawnPoint does not skip any index
        // for bots.
        playerSpawnIdx = -1;

        #region -- 统一皮肤颜色池 ,不同战斗队同色 --
        // The player's color goes in first, so AI colors drawn after it skip it and index 0
        // belongs to team 1.
        this.crPlayer = randomSkinColor(1, true);
        allSkinColors.Add(crPlayer);

        for (int i = 0; i < MaxEnemiesNums; i++)
        {
            // Team IDs 2 to MaxEnemiesNums+1 get entries from 1 onward, which makes 32 entries
            // with the default of 31.
            allSkinColors.Add(randomSkinColor(1 + i + 1, false));
        }
        //以上使用固定名额，死后替补新生
        #endregion
    }

    public override void StartGame()
    {
        // Base StartGame calls this class's RestartGame, which spawns the player and sets
        // currTeamID to 2, before InitBots spawns bots starting from that team ID.
        base.StartGame();

        //#test ,init local player and AI
        InitBots();
    }

    public override void RestartGame()
    {
        //重随机化
        base.RestartGame();

        //> 自己
        #region -- 自己 --//
        if (null != this.thisPlayer)
        {
            AllControllers.Remove((AIController)this.thisPlayer);
            //Destroying immediately is very dangerous and
            //should never happen, because the Object may still be referenced by other Monobehaviours 
            //that are executed later during the Update cycle.
            UnityEngine.GameObject.Destroy(this.thisPlayer.gameObject);
        }

        AIController localAi = doBotSpawn(1, true);
        if (null != localAi)
        {
            this.thisPlayer = localAi as AIPlayer;
            AllControllers.Add(this.thisPlayer);
            RestartPlayer(this.thisPlayer);
        }
        #endregion

        //> 敌人

        //重置计数
        this.currTeamID = 2; //TeamID 1 = Player, so start at 2
        //check AI table
        // Made once; a replay keeps the bots already waiting to respawn.
        if (null == this.RegenAIQueues)
        {
            this.RegenAIQueues = new List<AIController>();
            this.RegenNeutralQueues = new List<AINeutral>();
        }
    }

    public override void OverGame()
    {
        base.OverGame();
    }
    
    protected int calcPercent(float aV)
    {
        // Rounds a share of InitialEnemiesNums up: with 4, a share of 0.1 gives 1 and 0.4 gives 2.
        return (int)Mathf.CeilToInt((float)(this.InitialEnemiesNums) * aV);
    }

    public override void InitBots()
    {
        // With 4, both bounds for newV are 1, so newV is 1. newM draws from 1 up to 2 exclusive,
        // so it is 1. The remaining 2 become type 0. With smaller counts newXL can be zero or
        // negative, and then no type-0 bots are spawned.
        if (0 < this.InitialEnemiesNums)
        {
            //l 小
            int newV = Mathf.Max(1, UnityEngine.Random.Range(this.calcPercent(0.1f), this.calcPercent(0.2f)));
            //m 中
            int newM = Mathf.Max(1, UnityEngine.Random.Range(this.calcPercent(0.2f), this.calcPercent(0.4f)));
            //s+m
            int newSM = newV + newM;
            //xl 大
            int newXL = InitialEnemiesNums - newSM;

            //init Very Large count of AI
            doBotInitSpawn(newV, 2);

            //init Medium Large count of AI
            doBotInitSpawn(newM, 1);

            //init Very Small count of AI
            doBotInitSpawn(newXL, 0);

        }

        // Started even when no initial bots spawn, so kicked bots and neutrals still come back.
        StartCoroutine(doBotRespawn());
    }

    protected override SpawnPoint getSpawnPoint(int teamID, bool isLocalCtl)
    {
        //队伍出生点: 加队伍出生点  > 1
        teamID = Mathf.Max(teamID, 1);
        // A spawn point tagged with the team's ID takes priority, and any team ID below 1 is
        // treated as 1.
        foreach (SpawnPoint sp in this.AllSpawnPoss)
        {
            if (teamID == sp.TeamID)
            {
                return sp;
            }
        }
        
        //散点出生：玩家处理
        SpawnPoint retSP = null;
        int spCnt = this.AllSpawnPoss.Count;

        if (0 < spCnt)
        {
            int idxSP = 0;
            // Takes points in turn from spawnPosIdx, which InitGame starts at a random index, and
            // bots skip the index recorded for the player. Example with 3 points, the cursor at 1
            // and the player at 1: a bot takes 1, skips it, gets 2, and the cursor ends at 0.
            while (true)
            {
                //remove >= spCnt
                idxSP = spawnPosIdx;
                idxSP = idxSP % spCnt;

                //check next
                spawnPosIdx += 1;
                if (spawnPosIdx >= spCnt)
                {
                    spawnPosIdx = spawnPosIdx % spCnt;
                }

                #region -- 角色出生点冲突 --
                if (!isLocalCtl && (playerSpawnIdx == idxSP))
                {//check >> child
                    continue;
                }
                else if (isLocalCtl)
                {
                    // The local player records its index so that later bot spawns avoid it.
                    playerSpawnIdx = idxSP;
                }
                #endregion
                
                break;
            }

            return this.AllSpawnPoss[idxSP];            
        }
        return retSP;
    }

    //角色Die
    public override void OnAgentDie(AAgent aAgent, AAgent aKiller)
    {
        // Counts only deaths caused by an agent with a local controller; this is the kill count
        // sent with GameOver.
        if ((null != aKiller) && (null != aKiller.Controller) && (aKiller.Controller.IsLocalControll))
        {//local kill other Soldier
            this.KilledAgentCount++;
        }
    }

    //玩家 Die
    public override void OnPlayerDie(AIController aiCtrl, AIController aiKiller)
    {
    }

    protected override void doKickPlayer(AIController aiCtrl)
    {
        // Despawned but not destroyed, so doBotRespawn can bring back the same object.
        aiCtrl.Despawned();

        //id
        if (aiCtrl.IsNeutralControll)
        {
            AINeutral ain = aiCtrl as AINeutral;
            if (null != ain)
            {
                // Contains stops a controller from being queued twice. SetRegeneration stamps the
                // time that its readiness is later checked against.
                if (false == this.RegenNeutralQueues.Contains(ain))
                {
                    ain.SetRegeneration(Time.time);
                    this.RegenNeutralQueues.Add(ain);
                }
            }
        }
        //enemy
        else if (false == aiCtrl.IsLocalControll)
        {
            if (false == this.RegenAIQueues.Contains(aiCtrl))
            {
                this.RegenAIQueues.Add(aiCtrl);
            }
        }

        if (aiCtrl.IsLocalControll)
        {
            //hide HUD... delay 0.5s
            //> doing ->  show fog ->  show select
            StartCoroutine(doDelayAction(0.5f, delegate(){
                // thisPlayer is read when the delay ends, half a second after the kick.
                Messenger<int,int>.Broadcast(MessageTypes.GameOver, this.thisPlayer.CurrentLevel, KilledAgentCount);
            }));
        }
    }
    #endregion
    
    #region -- implement From base --
    //获取皮肤
    protected override Color getSkinColor(int TeamID, bool isLocalPlayer)
    {
        //团队颜色固定化
        int localIdx = (TeamID - 1) % this.allSkinColors.Count;
        // Wraps by the table size: with 32 entries, team 1 gets index 0, team 2 gets index 1 and
        // team 33 gets index 0 again.
        return this.allSkinColors[localIdx];
    }
    #endregion

    //initial spawn Bots
    protected void doBotInitSpawn(int aNum, int aType)
    {
        for (int i = 0; i < aNum; i++)
        {
            // Each bot gets its own team ID, taken from currTeamID, which then advances.
            AIController localAi = doBotSpawn(this.currTeamID++, false);
            AIRobot localR = localAi as AIRobot;

            if (null != localAi)
            {
                AllControllers.Add(localAi);

                // The type is set before RestartPlayer and doBot_AdjustLevel, which read it for
                // level and troop count.
                localR.AiType = aType;
                RestartPlayer(localAi);

                this.doBot_AdjustLevel(localR);
            }
        }
    }

    //bot combat regeneration
    protected IEnumerator doBotRespawn()
    {
        // Loops for the life of this component, with one pass every RegenerationTime seconds.
        while (true)
        {
            //solid time
            yield return new WaitForSeconds(this.RegenerationTime);

            #region -- 中立生物 --//
            if (0 < this.RegenNeutralQueues.Count)
            {
                //for..list...
                float stc = Time.time;
                for (int i = 0; i < this.RegenNeutralQueues.Count; i++)
                {
                    AINeutral nt = this.RegenNeutralQueues[i];
                    if (nt.IsReady_Regeneration(stc))
                    {//寿命大于等于0，生命激活，反之无需激活 （临时测试）
                        // Slots are set to null instead of removed, so indices stay valid during
                        // the loop; the RemoveAll afterwards compacts the list.
                        this.RegenNeutralQueues[i] = null;
                        nt.DoRegeneration(true);

                        //respawn
                        this.RestartPlayer(nt);
                    }
                }

                //remove null
                this.RegenNeutralQueues.RemoveAll(delegate(AINeutral ic)
                {
                    return (null == ic);
                });
            }
            #endregion

            #region -- enemies --//
            if (0 < this.RegenAIQueues.Count)
            {
                //remove >= CLIP
                int MaxAIs = Mathf.FloorToInt(MaxEnemiesNums * 0.5f);

                // With the default of 31, MaxAIs is 15. Below 15 queued, CLIP is one less than the
                // count, so one bot comes back per pass. At 15 or more, CLIP is 7 and the queue is
                // popped down to 7; for example, 16 queued brings back 9.
                int CLIP = this.RegenAIQueues.Count - 1;
                if (this.RegenAIQueues.Count >= MaxAIs)
                {//half
                    CLIP = MaxAIs / 2;
                }

                while (true)
                {
                    if (this.RegenAIQueues.Count <= CLIP)
                    {
                        break;
                    }

                    //pop
                    AIController rmAic = this.RegenAIQueues[0];
                    // Taken from the front, so bots come back in the order they were kicked.
                    this.RegenAIQueues.RemoveAt(0);//pop

                    if (null != rmAic)
                    {
                        //respawn
                        this.RestartPlayer(rmAic);

                        // The level is recomputed against the player's current level every time a
                        // bot comes back.
                        this.doBot_AdjustLevel(rmAic as AIRobot);            
                    }
                }                
            }
            #endregion
        }
    }

    #region -- 辅助 --//
    /// <summary>
    /// Computes a target level from the player's level, adds troops for it, sets a score from the
    /// level held before upgrading, raises the level, then may add a strength soldier. The upgrade
    /// loop starts at the bot's current level, so a bot already at or above the target is not
    /// lowered.
    /// </summary>
    protected void doBot_AdjustLevel(AIRobot aRobot)
    {
        //> check by difficulty
        int newLevel = doBot_CalcAdjustLevel(aRobot);

        //> 
        doBot_AdjustTroops(aRobot, newLevel);

        //> 
        doBot_AdjustScore(aRobot);

        //> up level
        for (int i = aRobot.CurrentLevel; i < newLevel; ++i)
        {
            aRobot.UpgradeComp.AddLevels();
        }
        
        //> 
        doBot_AdjustStrength(aRobot);
    }

    protected void doBot_AdjustScore(AIRobot aRobot)
    {
        //45k
        int rV = UnityEngine.Random.Range(0, 90);
        // rV is a whole degree from 0 to 89, so rM lies in [0, 1).
        float rM = Mathf.Sin(rV * 3.141592653f / 180.0f);

        float rS = UnityEngine.Random.Range(200, 1000) * rM;
        // Example: rV 30 gives 0.5, a draw of 600 gives 300, and at level 2 the score is 300 × 2 ×
        // 5 = 3000.
        aRobot.ScoreComp.SetCurrentScore((int)(rS * aRobot.CurrentLevel * 5.0f));
    }

    //调整 士兵
    protected void doBot_AdjustTroops(AIRobot aRobot, int newLevel)
    {
        int newTroop = newLevel;
        // Type 2 divides by 2, type 1 by 4, type 0 by 6; capped by the room left under the troop
        // limit, so a squad at its limit adds none.
        newTroop /= (3 - aRobot.AiType) * 2;//2,4,6
        // Example: target level 12 with type 1 gives 12/4 = 3; with room for 2 more under the
        // limit, 2 are added.
        newTroop = Mathf.Min(newTroop, aRobot.ReasearchComp.TroopsUpperLimit - aRobot.TeamAgentCount);

        for (int i = 0; i < newTroop; ++i)
        {
            int itype = 0;
            // Each added soldier is type 1 when the research component allows it, otherwise type
            // 0.
            if (aRobot.ReasearchComp.CanBecomeFirebat)
            {
                itype = 1;
            }
            aRobot.AddSoldier(itype);
        }
    }

    protected void doBot_AdjustStrength(AIRobot aRobot)
    {
        int type = aRobot.AiType;

        #region -- bot Strength, 自己没有时减弱敌人特种兵 --//
        //bot之间不给
        //是队长的时，有20%几率产生特性兵
        if (20 > UnityEngine.Random.Range(0, 100))
        {
            // Reached on a roll of 0 to 19 out of 0 to 99, a 20% chance. The strength soldier is
            // added only if the player has one and this bot has none.
            if ((thisPlayer.TeamGroup.GetAgentCount((int)soldierType.Strength) > 0) //自己有队友
                && (aRobot.TeamGroup.GetAgentCount((int)soldierType.Strength) == 0)) //对手没有特兵
            {//#test     
                aRobot.AddSoldier((int)soldierType.Strength);
            }
        }
        #endregion
    }

    //calc new level
    protected int doBot_CalcAdjustLevel(AIRobot aRobot)
    {
        int retV = thisPlayer.CurrentLevel;

        // Example: player level 12 gives 12/5 + 1 = 3.
        int coffV = (retV <= 3) ? 1 : retV / 5 + 1;//0-4 = 1 ; 5-9 = 2... 
        int type = aRobot.AiType;
        switch (type)
        {
            case 2://L
                // Range's upper bound is exclusive, so this is 6 or 7 times the factor: 18 or 21
                // at factor 3.
                retV = UnityEngine.Random.Range(6, 8) * coffV;
                break;
            case 1://M
                // At player levels up to 3, a medium bot gets a level from 1 up to the player's
                // level; above that, 3 to 5 times the factor.
                if (retV <= 3) retV = UnityEngine.Random.Range(1, retV + 1);
                else retV = UnityEngine.Random.Range(3, 6) * coffV;
                break;
            default://S
                // At factor 1 or 2 the level is 1 or 2 times the factor. From factor 3 it is 3 to
                // 5 times one less than the factor, so 6 to 10 at player level 12.
                if (coffV <= 2) retV = UnityEngine.Random.Range(1, 3) * coffV;
                else retV = UnityEngine.Random.Range(3, 6) * (coffV - 1);
                break;
        }

        return retV;
    }
    #endregion
}
