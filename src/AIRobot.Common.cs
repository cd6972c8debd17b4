using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Computer-driven commander that cycles WAITING -&gt; FOLLOW_PATH -&gt; MOVE_GOAL on FixedUpdate,
/// touring barracks in a fixed loop and breaking off to chase whoever damaged it.
/// </summary>
public class AIRobot : AIPlayer
{
    #region __ENUM __
    protected enum ESTATUS
    {
        WAITING,
        MOVE_GOAL,
        FOLLOW_PATH
    }
    #endregion

    #region __SERIALIZE__
    [SerializeField]
    protected EFORMATION[] AllFmts = null;

    [SerializeField]
    protected AIUpgradeComponent aiUpgradeComp = null;
    #endregion

    #region __NONE_SERIALIZE__
    protected List<Waypos_Barrack> allBarracks = null;
    protected List<Transform> aiNoticed = null;

    protected TimerElapsed rtGoalTimer = null;
    protected TimerElapsed rtFollowTimer = null;
    protected List<Vector3> followPath = null;
    protected int followPause = 0;
    protected float timeToReachPos = 0.0f;

    protected ESTATUS eStatus = ESTATUS.WAITING;

    protected int ExperGainUP = 1;
    protected bool needInitNoticed = true;

    [SerializeField]
    protected float Time_GoalWait = 10;

    [SerializeField]
    protected float Time_FollowWait = 3;
    #endregion

    #region __PROPERTY__
    public int AiType { get; set; }
    #endregion

    #region __MONOBEHAVIOUR__
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        aiUpgradeComp = GetComponent<AIUpgradeComponent>();

        // Both timers are re-armed with the serialized waits in Respawn; these values only cover
        // the time before the first respawn.
        rtGoalTimer = new TimerElapsed(1);
        rtFollowTimer = new TimerElapsed(1);
    }

    /// <summary>
    /// This function is called on respawned.
    /// </summary>
    public override void Respawn()
    {
        base.Respawn();

        eStatus = ESTATUS.WAITING;

        ExperGainUP = 1;
        followPause = 0;
        // Forces the barrack tour to be rebuilt on the next WAITING tick, since barracks may have
        // been added or removed while this robot was dead.
        needInitNoticed = true;

        if (null != aiUpgradeComp)
        {
            aiUpgradeComp.AttachTo(this);
            aiUpgradeComp.Respawn();
        }

        rtGoalTimer.Reset(Time_GoalWait);
        rtFollowTimer.Reset(Time_FollowWait);
    }

    /// <summary>
    /// This function is called by FactoryCharacters.cs
    /// </summary>
    public override void Despawned()
    {
        // While the AI is paused, despawn is skipped entirely, including base.Despawned and
        // detaching the upgrade component.
        if (!IsPauseAI)
        {
            needInitNoticed = true;// Mark flag for next spawn.
            if (null != aiUpgradeComp)
            {
                aiUpgradeComp.DeattachFrom();
            }

            base.Despawned();
        }
    }

    /// <summary>
    /// This function is called every fixed framerate frame, if the MonoBehaviour is enabled.
    /// </summary>
    public override void FixedUpdate()
    {
        base.FixedUpdate();

        if (!IsPauseAI)
            doCheckBehavior();
    }

    /// <summary>
    /// Picks one formation at random from AllFmts before the base spawns it; with a null or empty
    /// array the inspector-set formation is kept.
    /// </summary>
    protected override void respawnTacticalFormation()
    {
        if (null != AllFmts && AllFmts.Length > 0)
        {
            int rdI = Random.Range(0, AllFmts.Length);
            initializeFMT = AllFmts[rdI];
        }
        base.respawnTacticalFormation();
    }

    protected override void Notify_AddExprs(float expr)
    {
        // ExperGainUP is reset to 1 on every respawn, so experience is unscaled unless something
        // raises it during a life.
        expr *= ExperGainUP; // Add boost up to exper gaining.
        base.Notify_AddExprs(expr);
    }

    protected override void doAgent_TakeDamage(
        AAgent aAgent,
        AAgent aDamager,
        int dmgAmount,
        Vector3 hitLoc, Vector3 hitMomentum
        )
    {
        base.doAgent_TakeDamage(
            aAgent, aDamager, dmgAmount, hitLoc, hitMomentum);

        // If AI is attacked, then let it go to the attacker's place.
        if (null != aDamager && aAgent.ValidTarget(aDamager))
        {
            Vector3 damagerLoc = aDamager.Controller.Location;
            if (null == followPath) { followPath = new List<Vector3>(); }

            bool isGoFollow = true;
            // Repeated hits from an attacker standing still would otherwise stack the same point
            // again and again; a new point is only added if it is at least 1 unit from the current
            // head.
            if (0 < followPath.Count)
            {
                Vector3 pathZero = followPath[0];
                isGoFollow = 1.0f <= (pathZero - damagerLoc).Size2D();
            }

            if (isGoFollow)
            {
                eStatus = ESTATUS.FOLLOW_PATH;
                followPath.Insert(0, damagerLoc);
            }
        }
    }

    protected void doCheckBehavior()
    {
        switch (eStatus)
        {
            case ESTATUS.WAITING:
                doCheckWaiting();
                break;
            case ESTATUS.FOLLOW_PATH:
                doCheckFollowPath();
                break;
            case ESTATUS.MOVE_GOAL:
                doCheckMove2Goal();
                break;
        }
    }
    #endregion

    #region __WAYPOS__
    /// <summary>
    /// The tour list is built on one ready tick and used only on a later one, so the first move
    /// comes at least one timer interval after respawn.
    /// </summary>
    protected void doCheckWaiting()
    {
        if (!rtGoalTimer.IsReady())
            return; // If isn't ready to do job, return...

        // If it needs to re-assign the A.I., then init AI.
        if (needInitNoticed)
        {
            doBuildAINoticeds();
            doRearrangeAINoticed();
            needInitNoticed = false;
        }
        else
        {
            // The tour is a rotating queue: the head is moved to the back, so barracks are visited
            // in a repeating loop.
            Transform trans = (0 < aiNoticed.Count) ? aiNoticed[0] : null;
            if(null != trans)
            {
                aiNoticed.RemoveAt(0);
                aiNoticed.Add(trans);

                // Attempt to get current path information.
                followPath = MonoSingleton<NavigationManager>.
                    Instance.FindBestPath(Location, trans.position);

                // With no path found the status stays WAITING and the next ready tick tries the
                // next barrack in the loop.
                if (null != followPath && 0 < followPath.Count)
                {
                    eStatus = ESTATUS.FOLLOW_PATH;
                }
            }

        }
    } // End of doCheckWaiting()

    protected void doCheckFollowPath()
    {
        if (!rtFollowTimer.IsReady())
            return; // If isn't ready to do job, return...

        if (null != followPath && 0 < followPath.Count)
        {
            Vector3 pathZero = followPath[0];

            eStatus = ESTATUS.MOVE_GOAL; // Change its status to move goal.
            // Time limit for reaching the waypoint is 1.5 s per unit of 2D distance, e.g. 8 units
            // away gives 12 s, so a blocked robot gives up on that point instead of stalling.
            timeToReachPos = Time.time + 1.5f * (pathZero - Location).Size2D();

            AttackToDestination(pathZero);
        }
        else
        {
            // The path is used up, so the robot waits Time_GoalWait before starting the next
            // barrack.
            eStatus = ESTATUS.WAITING;
            rtGoalTimer.Reset(Time_GoalWait);
        }
    } // End of doCheckFollowPath()

    protected void doCheckMove2Goal()
    {
        if (!rtFollowTimer.IsReady())
            return; // If isn't ready to do job, return...

        Vector3 pathZero = followPath[0];
        // A waypoint is dropped either on arrival within 0.1 units or on timeout, whichever comes
        // first.
        if (Time.time >= timeToReachPos || 0.1f >= (Location - pathZero).Size2D())
        {
            // Change to next path.
            eStatus = ESTATUS.FOLLOW_PATH;
            followPath.RemoveAt(0);
        }
    } // End of doCheckMove2Goal()

    // Do Build all barracks in the stage.
    protected void doBuildAINoticeds()
    {
        allBarracks = new List<Waypos_Barrack>();
        aiNoticed = new List<Transform>();

        #region _Build all barracks information_
        Waypos_Barrack[] allWorker = GameObject.FindObjectsOfType<Waypos_Barrack>();
        foreach (Waypos_Barrack each in allWorker)
        {
            allBarracks.Add(each);
        }
        #endregion

        // Shuffle all barracks...
        int len = allBarracks.Count;
        // Fisher-Yates shuffle, so each robot starts its nearest-neighbour chain from a
        // differently ordered barrack list and ties break differently.
        for (int i = len - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            Waypos_Barrack tmp = allBarracks[i];
            allBarracks[i] = allBarracks[j];
            allBarracks[j] = tmp;
        }
    } // End of doBuildAINoticeds()

    // Do Re-arrange the AI noticed path to setup its robot behavior.
    protected void doRearrangeAINoticed()
    {
        // Not used by the chain build below.
        int randomNum = Random.Range(0, 2);

        Transform nearest = findNearestWaypos(Location, null);
        if (null != nearest)
            aiNoticed.Add(nearest);

        // Greedy nearest-neighbour chain: each pass appends the barrack closest to the last added
        // one, skipping the one before it and any already listed. The list grows while being
        // iterated, and the loop ends when no new barrack is found.
        for (int i = 0; i < aiNoticed.Count; i++)
        {
            Transform traverseP = aiNoticed[i];
            Transform lastT = (i == 0) ? null : aiNoticed[i - 1];

            nearest = findNearestWaypos(traverseP.position, lastT);
            if (null != nearest && !aiNoticed.Contains(nearest))
                aiNoticed.Add(nearest);
        }
    } // End of doRearrangeAINoticed()

    protected Transform findNearestWaypos(Vector3 pos, Transform igTrans)
    {
        Transform retVal = null;

        // Barracks farther than 100000 units are never chosen. A distance of exactly 0 is skipped,
        // so the barrack being measured from is excluded, and so are barracks already on the tour.
        float nearest = 100000;
        foreach (Waypos_Barrack eachT in allBarracks)
        {
            float distance = (eachT.transform.position - pos).Size2D();
            if (0 < distance && distance < nearest && 
                !eachT.transform.Equals(igTrans) && !aiNoticed.Contains(eachT.transform))
            {
                nearest = distance;
                retVal = eachT.transform;
            }
        }

        return retVal;
    } // End of findNearestWaypos()
    #endregion

    #region __Actions__
    /// <summary>
    /// .Do cheat reasearch...
    /// </summary>
    /// <param name="ID">ID of reasearch.</param>
    public void DoCheatResearch(int ID, 
        int unitID = -1, int unitNums = 0, 
        int makeUnitID = -1, int makeUnitNums = 0)
    {
        EREASEARCH_UPGRADE eResID = (EREASEARCH_UPGRADE)ID;
        // Kill-and-respawn mode needs both unitID >= 0 and makeUnitID > 0; any other combination
        // only applies the research upgrade.
        if(-1 < unitID && 0 < makeUnitID)
        {
            doAgent_KillCount(unitID, unitNums);
            // If success to kill a lot of infantry then
            // regenerate them.
            if (!IsUpperLimit_Troops)
            {
                for (int i = 0; i < makeUnitNums; i++)
                {
                    Vector3 spawnP = FormationComp.tacticalFormation.SpawnPosition(0.0f);
                    // Spawn height follows the robot, because the formation spawn point may sit at
                    // a different y.
                    spawnP.y = this.Location.y;
                    spawnAgent(makeUnitID, spawnP);
                }
            }
        }
        else
        {
            ReasearchComp.ModifyReasearch(eResID);
        }
    } // End of DoCheatResearch()

    /// <summary>
    /// .OnDrawGizmosSelected() function for debbugging path shape.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        if (null != aiNoticed && 0 < aiNoticed.Count)
        {
            Gizmos.color = Color.red;// Change color
            Transform ctTrans = aiNoticed[0];
            foreach (Transform eachTrans in aiNoticed)
            {
                Gizmos.DrawLine(
                    ctTrans.position + Vector3.up * 2,
                    eachTrans.position + Vector3.up * 2);
                ctTrans = eachTrans;
            }
        }
    } // End of OnDrawGizmosSelected()
    #endregion
}
