/*
 * Keeps one team's agents in a list whose order is the formation slot order, along with a leader
 * and a list of noticed targets. AddAgent and RemoveAgent raise events carrying the list index,
 * which attached formations use to keep their slot data in step. The leader is chosen by rating or
 * explicitly, and some of these paths swap the leader into slot 0. Centre, spread and facing
 * helpers read live transform positions. Attack targets are picked from the noticed list, which
 * sheds dead entries while it is searched.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Pathfinding;

public class TacticalGroup
{
    /// <summary>
    /// Noticed targets, kept without duplicates; entries found dead during a search are removed.
    /// </summary>
    protected List<ATargetable> _teamAllNoticeds;
    protected List<TacticalAgent> _teamAllAgents;
	protected TacticalAgent _teamLeader;

	protected int _teamID = -1;


    public delegate void ENotify_Changed(TacticalAgent aAgent, int index);
    public event ENotify_Changed OnNotify_AddAgent;
    public event ENotify_Changed OnNotify_RemoveAgent;

	public delegate void ENotify_LeaderChanged(TacticalAgent oldAgent, TacticalAgent newAgent);
	public event ENotify_LeaderChanged OnNotify_ChangedLeader;

	//--------------------------------------------------------------------
	// CONSTRUCT
	public TacticalGroup(int teamID)
    {
		this._teamID = teamID;

        // group stream
		_teamAllAgents = new List<TacticalAgent>();
		_teamAllNoticeds = new List<ATargetable>();
    }

	//--------------------------------------------------------------------
	// PUBLIC: FUNCTION

	public List<TacticalAgent> TeamAgents { get { return this._teamAllAgents; } }
	public TacticalAgent TeamLeader { get { return this._teamLeader; } }
	public int TeamID { get { return this._teamID; } }

	public int AgentCount { get { return this._teamAllAgents.Count; } }

	protected virtual TacticalAgent createAgent(Transform aAgent)
	{
		return new TacticalAgent(aAgent);
	}
	
	public TacticalAgent AddAgent(Transform aAgent)
	{
		// Adding a transform already in the list returns its existing wrapper and raises no event.
		foreach(var agent in this._teamAllAgents)
		{
			if(agent.CachedTransform.Equals(aAgent))
            {
				return agent;
            }
		}
		
		TacticalAgent newOne = createAgent(aAgent);
        this._teamAllAgents.Add(newOne);

        if(null != this.OnNotify_AddAgent)
            this.OnNotify_AddAgent(newOne, this._teamAllAgents.Count-1);

		return newOne;
	}
	
	public void RemoveAgent(Transform aAgent)
	{
		int agentCount = this._teamAllAgents.Count;

		int removePos = -1;
        TacticalAgent removeOne = null;

		// Only the first match is removed; an unknown transform changes nothing and raises no
		// event.
		for(int i=0; i<agentCount; ++i)
		{
			if(this._teamAllAgents[i].CachedTransform.Equals(aAgent))
            {
                removeOne = this._teamAllAgents[i];
				this._teamAllAgents.RemoveAt(i);
                
                removePos = i;
				break;
            }
		}

		// Listeners hear of the removal after the list has shrunk, with the index the agent had.
		if(-1 < removePos && null != this.OnNotify_RemoveAgent)
			this.OnNotify_RemoveAgent(removeOne, removePos);

		// A removed leader is replaced by the best-rated agent left.
		if(null != removeOne && removeOne == this._teamLeader)
			this.CalcTeamLeader();
	}

	public void RemoveAllAgent()
	{
        // gc
		int count = this._teamAllAgents.Count;
		for(int i=0; i<count; ++i)
		{
			this._teamAllAgents[i] = null;
		}

		setLeader(null);
		this._teamAllAgents.Clear();
	}

	public int GetAgentCount(int agentID)
	{
		int agentCount = this._teamAllAgents.Count;
		int retCount = 0;

		// Counts living agents whose character has the given AvatarID; agents without an
		// ACharacter are skipped.
		for(int i=0; i<agentCount; ++i)
		{
            TacticalAgent agent = this._teamAllAgents[i];
            ACharacter pawn = agent.Instigator;
            if(null != pawn && pawn.IsAlive && pawn.AvatarID == agentID)
            {
                retCount ++;
            }
		}

		return retCount;
	}

	//--------

	protected void setLeader(TacticalAgent newLeader)
	{
		TacticalAgent oldLeader = this._teamLeader;
		this._teamLeader = newLeader;

		// The event fires only when the leader actually changes.
		if(oldLeader != newLeader && null != this.OnNotify_ChangedLeader)
			this.OnNotify_ChangedLeader(oldLeader, this._teamLeader);
	}

	protected void setLeaderPos(int oldPos)
	{
		// Swaps the leader into slot 0; position 0 or -1 does nothing, and formations get no event
		// for the swap.
		if(0 < oldPos)
		{
			TacticalAgent swap = this._teamAllAgents[oldPos];
			this._teamAllAgents[oldPos] = this._teamAllAgents[0];
			this._teamAllAgents[0] = swap;
		}
	}

	public void SetLeaderPosition(int aPos)
	{
		int agentCount = this._teamAllAgents.Count;
		// Negative positions become 0 and large ones wrap: with 5 agents, 7 picks slot 2. The list
		// order is left unchanged.
		aPos = Mathf.Max(0, aPos);
		if(aPos >= agentCount)
			aPos = aPos % agentCount;

		this.setLeader(this._teamAllAgents[aPos]);
	}

	public void SetLeaderAgent(Transform aAgent)
	{
		int agentCount = this._teamAllAgents.Count;

		int findPos = -1;
		TacticalAgent findone = null;
		for(int i=0; i<agentCount; ++i)
		{
			if(this._teamAllAgents[i].CachedTransform.Equals(aAgent))
			{
				findone = this._teamAllAgents[i];
				findPos = i;
				break;
			}
		}

		// An unknown transform leaves the leader as it was.
		if(null != findone)
		{
			this.setLeader(findone);
			this.setLeaderPos(findPos);
		}
	}

	public void CalcTeamLeader()
	{
		int agentCount = this._teamAllAgents.Count;
		if(0 == agentCount)
		{
			this.setLeader(null);
			return;
		}
		if(1 == agentCount)
		{
			this.setLeader(this._teamAllAgents[0]);
			return;
		}

		TacticalAgent leader = null;
		// Starting at -1 lets any rating of 0 or more win, and ties keep the earliest agent:
		// ratings 3, 5, 5 pick slot 1. If every rating is -1 or lower, the leader becomes null.
		int   maxRating = -1;
		int findPos = -1;
		for(int i=0; i<agentCount; ++i)
		{
			TacticalAgent thisAgent = this._teamAllAgents[i];
			if(maxRating < thisAgent.TeamRating)
			{
				maxRating = thisAgent.TeamRating;
				leader = thisAgent;

				findPos = i;
			}
		}


		this.setLeader(leader);
		this.setLeaderPos(findPos);
	}

    public Vector3 CenterBoundingBox(out Vector3 min, out Vector3 max)
    {
        // Starting at the opposite extremes lets the first agent set both bounds; x from 1 to 5
        // gives a centre x of 3.
        max = Vector3.one * float.MinValue;
        min = Vector3.one * float.MaxValue;
        int agentCount = _teamAllAgents.Count;
        for(int i=0; i<agentCount; ++i)
        {
            Vector3 pos = this._teamAllAgents[i].CachedTransform.position;

            min.x = Mathf.Min(min.x, pos.x);
            max.x = Mathf.Max(max.x, pos.x);

            min.y = Mathf.Min(min.y, pos.y);
            max.y = Mathf.Max(max.y, pos.y);

            min.z = Mathf.Min(min.z, pos.z);
            max.z = Mathf.Max(max.z, pos.z);
        }

        return (min + max) * 0.5f;
    }

    public Vector3 CenterPosition()
    {
		int agentCount = this._teamAllAgents.Count;
        Vector3 centerPos = Vector3.zero;
        for(int i=0; i<agentCount; ++i)
        {
            centerPos += this._teamAllAgents[i].CachedTransform.position;
        }
        // A plain average: agents at x = 0, 2 and 7 give 3.
        centerPos /= (float)agentCount;

        return centerPos;
    }

    public float CenterRadius(Vector3 centerPosition)
    {
		// Largest Size2D distance from the given centre, or 0 with no agents.
		int agentCount = this._teamAllAgents.Count;
        float maxRadius = 0.0f;
        for(int i=0; i<agentCount; ++i)
        {
            Vector3 pos = this._teamAllAgents[i].CachedTransform.position - centerPosition;
            float dist = pos.Size2D();
            if(maxRadius < dist)
                maxRadius = dist;
        }

        return maxRadius;
    }

    public Quaternion CenterRotation(Vector3 centerPosition)
    {
        // Faces from the centre toward the leader, flattened to the ground plane.
        Vector3 leaderVec = this._teamLeader.CachedTransform.position - centerPosition;
        leaderVec.y = 0;
        Quaternion rot = Quaternion.LookRotation(leaderVec);

        return rot;
    }

    public Quaternion ReverseCenterRotation(Vector3 centerPosition)
    {
        // Faces from the leader toward the given point; if there is no horizontal gap between
        // them, the leader's own rotation is used so LookRotation never gets a zero direction.
        Vector3 leaderVec = centerPosition - this._teamLeader.CachedTransform.position;
        
        if(0.0f < leaderVec.SizeSquared2D())
        {
            leaderVec.y = 0;
            return Quaternion.LookRotation(leaderVec);
        }

        return this._teamLeader.CachedTransform.rotation;
    }

    #region ATargetable
    
    public void AddTarget(ATargetable aTarget)
    {
        if(this._teamAllNoticeds.IndexOf(aTarget) == -1)
        {
            this._teamAllNoticeds.Add(aTarget);
        }
    }

    public void RemoveTarget(ATargetable aTarget)
    {
        if(this._teamAllNoticeds.IndexOf(aTarget) != -1)
        {
            this._teamAllNoticeds.Remove(aTarget);
        }
    }

    public void RemoveAllTarget()
    {
        this._teamAllNoticeds.Clear();
    }

    protected void findIndexTarget(int index, ref ATargetable targetTransform)
    {
        // Wraps the index into the list, then removes dead entries at that spot so the next one
        // slides into it.
        index = index % this._teamAllNoticeds.Count;

        // @NOTE : IsAlive 디스패치 처리된 경우 null 상태라서 단순 비교연산만 사용한다.
        while(false == this._teamAllNoticeds[index].IsAlive)
        {
            this._teamAllNoticeds.RemoveAt(index);
        }

        targetTransform = this._teamAllNoticeds[index];
    }

    protected void findNearestTarget(TacticalAgent agentTransform, ref ATargetable targetTransform)
    {
        // targetTransform is left as passed in when no living target remains.
        float minDist = float.MaxValue;
        Vector3 dir = Vector3.zero;
        float thisLen = 0.0f;

        int tergetCount = this._teamAllNoticeds.Count;
        // Walks backward so RemoveAt does not shift entries not yet visited; squared distance is
        // enough for comparing.
        for(int i=tergetCount - 1; i > -1; --i)
        {
            if(false == this._teamAllNoticeds[i].IsAlive)
            {
                this._teamAllNoticeds.RemoveAt(i);
                continue;
            }

            dir = this._teamAllNoticeds[i].Location - agentTransform.Location;
            thisLen = dir.SizeSquared2D();
            if(thisLen < minDist)
            {
                minDist = thisLen;
                targetTransform = this._teamAllNoticeds[i];
            }
        }
    }

    public void FindAttackTarget(int index)
    {
        TacticalAgent tacticalAgent = this._teamAllAgents[index];
        ATargetable thisTarget = null;
        if(0 < this._teamAllNoticeds.Count)
        {
            // A living current target is kept; otherwise the nearest one is searched.
            if(false == tacticalAgent.HasAttackGoal || false == tacticalAgent.AttackTarget.IsAlive)
            {
                findNearestTarget(tacticalAgent, ref thisTarget);
            }
            else
            {
                thisTarget = tacticalAgent.AttackTarget;
            }
        }

        // AttackTarget becomes null when nothing living is noticed, so an old target is dropped
        // once the list empties.
        tacticalAgent.AttackTarget = thisTarget;
    }

    #endregion
}
