/*
 * Wraps one scene Transform as a formation member, caching the transform and the ACharacter
 * component on it. It holds a move goal, set by SetDestination and cleared by SetPosition or
 * ClearDestination. It also holds an optional attack target and a TeamRating that TacticalGroup
 * reads when it picks a leader.
 */
using UnityEngine;
using Pathfinding;

public class TacticalAgent 
{
	public TacticalAgent(Transform agent)
	{
		this.CachedTransform = agent;
		this.Instigator = agent.GetComponent<ACharacter>();
	}

	//--------------------------------------------------------------------
	
	public ACharacter Instigator { get; protected set; }

	public Transform CachedTransform { get; protected set; }


	protected bool destinationSet;
	protected Vector3 targetDestination;
	public Vector3 TargetPos { get { return this.targetDestination; } }
	public bool HasMoveGoal { get { return this.destinationSet; } }
	/// <summary>
	/// Measures the Size2D distance to the stored goal even after the goal has been cleared, so
	/// pair it with HasMoveGoal.
	/// </summary>
	public bool HasArrived(float stopDist = 0.01f) { return (this.Location - this.targetDestination).Size2D() <= stopDist; }

	protected ATargetable attackTarget;
	public bool HasAttackGoal { get { return null != this.attackTarget; } }
	public ATargetable AttackTarget { get { return this.attackTarget; } set { this.attackTarget = value; } }


	public int TeamID { get; set;}
	public int TeamRating { get; set;}

	public Vector3 Location { get { return CachedTransform.position; } set { this.CachedTransform.position = value; } }
	public Quaternion Rotation { get { return CachedTransform.rotation; } }

	//--------------------------------------------------------------
	#region Navigation

    public void SetPosition(Vector3 destination)
    {
		// Teleports the agent; the goal is cleared first, so HasMoveGoal reads false after the
		// jump.
		this.ClearDestination();
		CachedTransform.position = destination;
	}

	public void SetDestination(Vector3 destination)
	{
		this.destinationSet = true;
		this.targetDestination = destination;
		// The goal keeps the agent's current height, so only its horizontal part matters.
		this.targetDestination.y = this.Location.y;
		// x and z are cut toward zero to 0.1 steps: 3.47 becomes 3.4 and -3.47 becomes -3.4.
		this.targetDestination.x = (int)(this.targetDestination.x * 10) * 0.1f;
		this.targetDestination.z = (int)(this.targetDestination.z * 10) * 0.1f;
	}

	public void ClearDestination()
	{
		this.destinationSet = false;
	}

	#endregion
}
