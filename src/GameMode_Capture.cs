using UnityEngine;
using System;
using System.Collections.Generic;
using GameDefine;

/// <summary>
/// 抢夺 模式
/// </summary>
public class GameMode_Capture : GameMode
{
    #region -- GameMode ---//
    public override void RestartGame()
    {
        //重随机化
        base.RestartGame();

        #region -- 自己 --//
        // The previous round's player is removed from the list and destroyed before a new one is
        // spawned at team 1.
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
            // RestartPlayer places it via TeamSP or getSpawnPoint and respawns it.
            RestartPlayer(this.thisPlayer);
        }
        #endregion
    }

    public override void InitBots()
    {
    }

    protected override SpawnPoint getSpawnPoint(int teamID, bool isLocalCtl)
    {
        SpawnPoint retSP = null;
        int spCnt = this.AllSpawnPoss.Count;

        if (0 < spCnt)
        {
            // Any spawn point at random, ignoring team and local control; null if the scene has
            // none.
            int idxSP = UnityEngine.Random.Range(0, spCnt);
            return this.AllSpawnPoss[idxSP];
        }
        return retSP;
    }

    //角色Die
    public override void OnAgentDie(AAgent aAgent, AAgent aKiller)
    {
    }

    //Player Die
    public override void OnPlayerDie(AIController aiCtrl, AIController aiKiller)
    {
        if ((null != aiCtrl)
            && (aiCtrl.IsLocalControll))
        {
            //hide HUD... delay 0.5s
            //> doing ->  show fog ->  show select
            StartCoroutine(doDelayAction(0.5f, delegate(){
                // GameOver is sent 0.5 s after the local player dies, with its level and kill
                // count.
                Messenger<int,int>.Broadcast(MessageTypes.GameOver, this.thisPlayer.CurrentLevel, KilledAgentCount);
            }));
        }
    }

    protected override void doKickPlayer(AIController aiCtrl)
    {
        aiCtrl.Despawned();
        GameObject.Destroy(aiCtrl.gameObject);
    }
    #endregion
}
