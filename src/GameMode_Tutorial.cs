/*
 * Tutorial mode that spawns only the local player, always at the first spawn point. Each step
 * passed to DoTutorial_Step is reported to analytics, and five seconds after step 5 a victory is
 * broadcast. Kicked controllers are despawned and destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameDefine;

//教程战斗模式
public class GameMode_Tutorial : GameMode
{
    [SerializeField]
    protected GameObject Tuto_00;

    #region -- inherit --//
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
    }

    public override void InitBots()
    {
       
    }

    protected override SpawnPoint getSpawnPoint(int teamID, bool isLocalCtl)
    {
        // Needs at least one spawn point in the scene.
        return this.AllSpawnPoss[0];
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
        aiCtrl.Despawned();
        // Despawned runs first; Unity carries out the destroy at the end of the frame.
        GameObject.Destroy(aiCtrl.gameObject);
    }

    public void DoTutorial_Step(int Step)
    {
        //report
        Singleton<GameAnalyticsReport>.Instance.doReport_Tutorial(Step);

        // Only step 5 triggers victory. GameVictory makes the manager stop camera follow, end the
        // mode's round and show the HUD victory panel.
        if (5 == Step)
        {//victory
            StartCoroutine(doDelayAction(5.0f, delegate(){
                Messenger.Broadcast(MessageTypes.GameVictory);
            }));
        }
    }
    #endregion
}
