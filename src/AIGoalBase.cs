using UnityEngine;

/// <summary>
/// AI目标
/// </summary>
public abstract class AIGoalBase
{
    /// <summary>
    /// Lifecycle of a goal: Inactive until activated, then Active until Completed or Failed.
    /// </summary>
    public enum E_STATE
    {
        Inactive,
        Active,
        Completed,
        Failed
    }

    protected AController Instigator;
    protected int eType;
    protected E_STATE eStatus;

    /// <summary>
    /// 运行模式
    /// </summary>
    public abstract E_STATE Process();
    public abstract void Activate();
    public abstract void Terminate();

    /// <summary>
    /// construct
    /// </summary>
    /// <param name="aCtl">A ctl.</param>
    /// <param name="aType">A type.</param>
    public AIGoalBase(AController aCtl, int aType)
    {
        Instigator = aCtl;
        eType = aType;
        eStatus = E_STATE.Inactive;    // 初始化状态不活跃
    }
    
    /// <summary>
    /// Gets the type.
    /// </summary>
    /// <value>The type.</value>
    public int Type { get { return eType; } }
    
    /// <summary>
    /// Gets a value indicating whether this instance is active.
    /// </summary>
    /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
    public bool IsActive { get { return ( E_STATE.Active == eStatus ); } }
    
    /// <summary>
    /// Gets a value indicating whether this instance is inactive.
    /// </summary>
    /// <value><c>true</c> if this instance is inactive; otherwise, <c>false</c>.</value>
    public bool IsInactive { get { return ( E_STATE.Inactive == eStatus ); } }
    
    /// <summary>
    /// Gets a value indicating whether this instance is completed.
    /// </summary>
    /// <value><c>true</c> if this instance is completed; otherwise, <c>false</c>.</value>
    public bool IsCompleted { get { return ( E_STATE.Completed == eStatus ); } }
    
    /// <summary>
    /// Gets a value indicating whether this instance has failed.
    /// </summary>
    /// <value><c>true</c> if this instance has failed; otherwise, <c>false</c>.</value>
    public bool HasFailed { get { return ( E_STATE.Failed == eStatus ); } }
    
    /// <summary>
    /// Pushs the subgoal.
    /// </summary>
    /// <param name="sub">Sub.</param>
    public virtual void PushSubgoal(AIGoalBase sub)
    {
        
    }
    
    /// <summary>
    /// Activates the if inactive.
    /// </summary>
    protected void activateIfInactive()
    {
        if (IsInactive)
        {
            Activate();
        }
    }
    
    /// <summary>
    /// Reactivates the if failed.
    /// </summary>
    protected void reactivateIfFailed()
    {
        if (HasFailed)
        {
            // A failed goal becomes Inactive so activateIfInactive starts it again on the next
            // process.
            eStatus = E_STATE.Inactive;
        }
    }
}
