/*
 * Tower-defence mode. The local player spawns at a primary spawn point, and timed waves of enemy
 * squads start at other points and head for the point with x and z at zero at their own height.
 * Every RestartGame replaces the player and restarts the wave coroutine. Each wave spawns one bot
 * with more soldiers than the last, a formation chosen by wave number and extra experience. Kicked
 * controllers are despawned, and the local player's kick schedules GameOver after half a second.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameDefine;

/// <summary>
/// 塔防战斗模式
/// </summary>
public class GameMode_TD : GameMode
{
    //当前组队计数
    protected int currTeamID = -1;
    //#test
    public int MaxWaveNums =-1;

    //当前波数
    public int CurrentWaves = 0;

    /// <summary>
    /// Besides replacing the player, every restart also calls InitBots, so the waves begin again
    /// from wave 0.
    /// </summary>
    public override void RestartGame()
    {
        //重随机化
        base.RestartGame();
        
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
        InitBots();
    }

    protected override SpawnPoint getSpawnPoint(int teamID, bool isLocalCtl)
    {
        SpawnPoint retSP = null;
        int spCnt = this.AllSpawnPoss.Count;

        if (0 < spCnt)
        {
            // The player takes the first primary point; if there is none, it falls through to the
            // random choice below.
            if (isLocalCtl)
            {
                foreach(SpawnPoint td_sp in this.AllSpawnPoss)
                {
                    if (td_sp.IsPrimary)
                    {
                        retSP = td_sp;
                        break;
                    }
                }
            }

            // Bots, and a player without a primary point, redraw until a point that is not primary
            // comes up.
            while (null == retSP)
            {
                int idxSP = UnityEngine.Random.Range(0, spCnt);
                if (this.AllSpawnPoss[idxSP].IsPrimary)
                {
                    continue;
                }
                retSP = this.AllSpawnPoss[idxSP];
            }
        }
        return retSP;
    }

    public override void InitBots()
    {
        // A replay ends the running series, so each round has one, from wave 0.
        StopAllCoroutines();
        // StopAllCoroutines also cancels any GameOver broadcast still waiting in doDelayAction on
        // this component.
        StartCoroutine(doNextWave());
    }

    //角色Die
    public override void OnAgentDie(AAgent aAgent, AAgent aKiller)
    {
    }

    //Player Die
    public override void OnPlayerDie(AIController aiCtrl, AIController aiKiller)
    {
    }

    protected override void doKickPlayer(AIController aiCtrl)
    {
        if (null != aiCtrl)
        {
            // Only despawned here; the object is not destroyed.
            aiCtrl.Despawned();
        }

        if ((null != aiCtrl) && (aiCtrl.IsLocalControll))
        {
            //hide HUD... delay 0.5s
            //> doing ->  show fog ->  show select
            StartCoroutine(doDelayAction(0.5f, delegate()
            {
                Messenger<int, int>.Broadcast(MessageTypes.GameOver, this.thisPlayer.CurrentLevel, KilledAgentCount);
            }));
        }
    }

    protected IEnumerator doNextWave()
    {
        //test ,first delay
        yield return new WaitForSeconds(3.0f);
        // Runs 70 waves, numbered 0 to 69, after a 3-second wait. Because i is raised before the
        // delay, the waits after waves 0 to 4 are 11, 12, 13, 14 and 10 seconds, and the pattern
        // repeats.
        for (int i = 0; i < 70; )
        {
            doSpawnAction(i++);
            yield return new WaitForSeconds(10.0f +i%5);//make next delay time
        }
    }

    protected void doSpawnAction(int currWave)
    {
        //释放兵潮
        AIController localAi = doBotSpawn(this.currTeamID, false);
        // Every wave uses currTeamID, which RestartGame sets to 2 and which is not advanced here,
        // so all waves share one team ID and color.
        if (null != localAi)
        {
            AllControllers.Add(localAi);
            RestartPlayer(localAi);

            //init Soldier -> increase with each wave
            for (int i = 0; i < currWave; i++)
            {
                // Wave n adds n type-0 soldiers, so wave 0 adds none.
                localAi.AddSoldier(0);
            }

            //format
            EFORMATION fm = EFORMATION.NORMAL;
            //null delay 7 time
            if (2 > currWave)
            {
                fm = EFORMATION.NORMAL;
            }//0,1

            //movement time
            else if (5 > currWave)
            {
                // Scatter on a roll of 51 to 99, otherwise ribbon.
                fm = (UnityEngine.Random.Range(0, 100) > 50) ? EFORMATION.SCATTER : EFORMATION.RIBBON;
            }//2,3,4

            else if (9 > currWave)
            {
                int rv = UnityEngine.Random.Range(0, 100);
                fm = EFORMATION.SQUARE;
                // A roll of 61 to 99 gives wedge, 31 to 60 gives V, and 0 to 30 gives square.
                if (rv > 60) fm = EFORMATION.WEDGE;
                else if (rv > 30) fm = EFORMATION.V;
            }//5,6,7,8
            //savage pause time
            else if (14 > currWave)
            {
                int rv = UnityEngine.Random.Range(0, 100);
                fm = EFORMATION.CIRCLE;
                // A roll of 71 to 99 gives ARC2, 41 to 70 gives ARC, and anything lower gives
                // circle.
                if (rv > 70) fm = EFORMATION.ARC2;
                else if (rv > 40) fm = EFORMATION.ARC;
            }//9,10,11,12,13
            //win time
            else//overflow boss fight
            {
                int rv = UnityEngine.Random.Range(0, 100);
                fm = EFORMATION.GRID;
                // From wave 14: 71 to 99 gives leapfrog, 51 to 70 diamond, 31 to 50 triangle, and
                // anything lower grid.
                if (rv > 70) fm = EFORMATION.LEAPFROG;
                else if (rv > 50) fm = EFORMATION.DIAMOND;
                else if (rv > 30) fm = EFORMATION.TRIANGLE;
            }

            localAi.SetFormation(fm);
            // Placed at its spawn location after the formation is set.
            localAi.ForceToPosition(localAi.Location);

            //adjust path
            Vector3 aiFinalPoint = new Vector3(0, localAi.Location.y, 0);
            Vector3 aiPath = (localAi.Location - aiFinalPoint).normalized;

            // The leader slot goes to the middle of the squad, for example index 3 for 7 agents.
            localAi.TeamGroup.SetLeaderPosition(localAi.TeamAgentCount / 2);
            // The destination keeps the bot's y and sets x and z to zero.
            localAi.AttackToDestination(aiFinalPoint);

            //#test ->  HP        
            localAi.UpgradeComp.AddExprs(currWave * 10);
        }
    }
}
