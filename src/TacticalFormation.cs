/*
 * Base for formation shapes that turn one group destination into a destination per agent. SetGroup
 * subscribes to a TacticalGroup's add and remove events and replays each existing agent as an add.
 * Leaving a group replays its agents as removes and then unsubscribes through ResetTactical.
 * SetDestination or ForceToPosition stores the destination, and OnTacticalTarget_Change asks
 * TargetPosition for each offset. The offset is rotated when HasTransformRotation is set and is
 * then given to the agent as a move goal or an instant position.
 */
using UnityEngine;
using Pathfinding;

public abstract class TacticalFormation 
{
	protected TacticalGroup _tacticalGroup;

	public TacticalFormation() {}

	// override
	protected abstract void OnTacticalGroup_AddAgent(TacticalAgent aAgent, int index);
	protected abstract void OnTacticalGroup_RemoveAgent(TacticalAgent aAgent, int index);
	
	public void SetGroup(TacticalGroup aiGroup)
	{
		TacticalGroup oldGroup = this._tacticalGroup;
		// When leaving a different group, the subclass first hears a remove for each old agent;
		// ResetTactical then unsubscribes and clears the reference.
		if(null != oldGroup && oldGroup != aiGroup)
		{
			doGroupChanged(oldGroup, false);

			this.ResetTactical();
		}

		// Passing null only detaches, and passing the current group again changes nothing.
		this._tacticalGroup = aiGroup;

		if(null != this._tacticalGroup && oldGroup != aiGroup)
		{
			// Subscribes only for a new group, so the handlers are attached once.
			this._tacticalGroup.OnNotify_AddAgent += OnTacticalGroup_AddAgent;
			this._tacticalGroup.OnNotify_RemoveAgent += OnTacticalGroup_RemoveAgent;

			doGroupChanged(this._tacticalGroup, true);
		}
	}

	//--------------------------------------------------------------------

	public void SetTransformRotation(bool isTrue)
	{
		HasTransformRotation = isTrue;
	}

	protected Vector3 _tacticalDest = Vector3.zero;

	/// <summary>
	/// When true, each offset is rotated by ReverseCenterRotation of the destination before being
	/// added to it.
	/// </summary>
	protected bool HasTransformRotation = true;

	public void SetDestination(Vector3 destination)
	{
		this._tacticalDest = destination;
		OnTacticalTarget_Change(false);
	}

    public void ForceToPosition(Vector3 destination)
    {
        this._tacticalDest = destination;
        OnTacticalTarget_Change(true);
    }

	//--------------------------------------------------------------------
	// LIFECYCLE CALL
	
	public virtual void ResetTactical()
	{
		if(null != _tacticalGroup)
		{
			// Unsubscribing before dropping the reference stops the old group's events from
			// reaching this formation.
			_tacticalGroup.OnNotify_AddAgent -= OnTacticalGroup_AddAgent;
			_tacticalGroup.OnNotify_RemoveAgent -= OnTacticalGroup_RemoveAgent;

			this._tacticalGroup = null;
		}
	}
	
	public virtual void UpdateTactical()
	{
	}

    public virtual Vector3 SpawnPosition(float zLookAhead)
    {
        // Picks a random point in a disc around the agents' average position; the radius reaches
        // the farthest agent, and the height stays the average height.
        Vector3 centerPos = _tacticalGroup.CenterPosition();
        Vector2 random = _tacticalGroup.CenterRadius(centerPos) * Random.insideUnitCircle;

        Vector3 destPos = centerPos;
        destPos.x += random.x;
        destPos.z += random.y;

        return destPos;
    }

    public virtual Vector3 FormationPosition(Vector3 destination, float zLookAhead)
    {
        return destination;
    }

	public virtual Vector3 TargetPosition(int index, float zLookAhead)
	{
		return Vector3.zero;
	}

	//--------------------------------------------------------------------
	// PRIVATE: Event_function
	
	protected void doGroupChanged(TacticalGroup thisGroup, bool isAdd)
	{
		if(null != thisGroup)
		{
			int agentCount = thisGroup.TeamAgents.Count;
			if(isAdd)
			{
				for(int i=0; i<agentCount; ++i)
				{
					// Indices follow list order, which is the index TargetPosition receives later.
					OnTacticalGroup_AddAgent(thisGroup.TeamAgents[i], i);
				}
			}
			else 
			{
				for(int i=0; i<agentCount; ++i)
				{
					OnTacticalGroup_RemoveAgent(thisGroup.TeamAgents[i], i);
				}
			}
		}
	}

	protected virtual void OnTacticalTarget_Change(bool isForce)
	{
		int agentCount = null != _tacticalGroup ? _tacticalGroup.TeamAgents.Count : 0;
		if(null != _tacticalGroup && 0 < agentCount)
		{
            // One facing, from the leader toward the destination, is shared by every agent in this
            // call.
            Quaternion centerRot = _tacticalGroup.ReverseCenterRotation(this._tacticalDest);
			for(int i=0; i<agentCount; ++i)
			{
				Vector3 targetDest = TargetPosition(i, 0.0f);
				// A wedge offset of (0.6,0,-0.6) under a 90-degree facing becomes (-0.6,0,-0.6)
				// before the destination is added.
				Vector3 destinationPos = this._tacticalDest + (HasTransformRotation ? centerRot * targetDest : targetDest);

				// Normal changes set move goals, which TacticalAgent rounds; forced changes move
				// the transforms at once.
				if(false == isForce)
				{
				    _tacticalGroup.TeamAgents[i].SetDestination(destinationPos);
				}
				else 
				{
					_tacticalGroup.TeamAgents[i].SetPosition(destinationPos);
				}
			}
		}
	}
}
