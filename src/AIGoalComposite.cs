using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 组合AI目标
/// </summary>
public abstract class AIGoalComposite : AIGoalBase
{   /// <summary>
    /// The sub goals.
    /// </summary>
    protected List<AIGoalBase> subGoals = new List<AIGoalBase>();

    /// <summary>
    /// construct
    /// </summary>
    public AIGoalComposite(AController aCtl, int aType) : base(aCtl, aType)
    {
        
    }

    /// <summary>
    /// Pushs the subgoal.
    /// </summary>
    /// <param name="sub">Sub.</param>
    public override void PushSubgoal(AIGoalBase sub)
    {
        // Pushed subgoals run before all existing ones; queued ones run after.
        subGoals.Insert( 0, sub );
    }

    /// <summary>
    /// Terminate this instance.
    /// </summary>
    public override void Terminate()
    {
        RemoveAllSubgoals();
    }

    /// <summary>
    /// Queues the subgoal.
    /// </summary>
    /// <param name="sub">Sub.</param>
    public void QueueSubgoal(AIGoalBase sub)
    {
        subGoals.Add( sub );
    }

    /// <summary>
    /// Processes the subgoals.
    /// </summary>
    public E_STATE ProcessSubgoals()
    {
        // 移除列表中所有完成或失败的（子）目标
        while ( subGoals.Count > 0 && (subGoals[0].IsCompleted || subGoals[0].HasFailed ) )
        {
            // Finished goals are terminated before removal so they release what they hold.
            subGoals[0].Terminate();
            subGoals.RemoveAt( 0 );
        }

        // 如果有
        if ( subGoals.Count > 0 )
        {
            E_STATE statusOfSubgoals = subGoals[0].Process();
            // A finished front subgoal with more behind it keeps the composite Active rather than
            // reporting completion early.
            if ( (E_STATE.Completed == statusOfSubgoals) && (subGoals.Count > 1) )
            {
                return E_STATE.Active;
            }
            return statusOfSubgoals;
        }

        // 没有就当完成了
        return E_STATE.Completed;
    }

    /// <summary>
    /// Removes all subgoals.
    /// </summary>
    public void RemoveAllSubgoals()
    {
        foreach(var v in subGoals)
        {
            v.Terminate();
        }
        subGoals.Clear();
    }
}
