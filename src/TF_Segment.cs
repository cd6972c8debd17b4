/*
 * Lays agents out along a polyline of points. Each agent gets an offset from the first point,
 * stored in destinationOffset and returned by TargetPosition. SetPoints keeps a copy of the points
 * in backPos, then doSetPoints walks the groups in sortedKeys and gives each group one or more
 * rows. Each row is shifted 0.6 sideways, at right angles to the start-to-end line. A group with
 * more agents than fit the path at 0.6 spacing is split over several rows. If no points were ever
 * set, OnTacticalTarget_Change fills the offsets from the agents' current spread.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Pathfinding;

public class TF_Segment : TF_Functions
{
    /// <summary>
    /// One offset per slot, relative to the first path point; the list index matches the agent
    /// index passed to TargetPosition.
    /// </summary>
    private List<Vector3> destinationOffset = new List<Vector3>();
    /// <summary>
    /// Copy of the last points given to SetPoints, so doBuildDirty can rebuild the offsets later;
    /// ResetTactical leaves it as is.
    /// </summary>
    private List<Vector3> backPos = new List<Vector3>();

    public TF_Segment() 
    {
        // Offsets are added to the destination as they are, without turning them by the group's
        // facing.
        HasTransformRotation = false;
    }

    //--------------------------------------------------------------------
    // PUBLIC: Tactical_function

    public override void ResetTactical()
    {
        base.ResetTactical();

        destinationOffset.Clear();
    }

    public override Vector3 FormationPosition(Vector3 destination, float zLookAhead)
    {
        if(null != agentRearrange)
        {
            Vector3 leaderPos = _tacticalGroup.TeamLeader.Location;
            Vector3 centerPos = _tacticalGroup.CenterPosition();

            // Reads the first offset, so at least one must exist while agentRearrange is set; a
            // destination of (10,0,5) with a first offset of (2,0,0) returns (8,0,5).
            Vector3 center = destinationOffset[0];

            return destination - center;
        }

        return base.FormationPosition(destination, zLookAhead);
    }

    /// <summary>
    /// Only the first newNums entries are used; newNums must be at least 1 and at most
    /// newPos.Count, because newPos[newNums-1] is read.
    /// </summary>
    public void SetPoints(List<Vector3> newPos, int newNums)
    {
        backPos.Clear();

        for(int i=0; i<newNums; ++i)
        {
            backPos.Add(newPos[i]);
        }

        doSetPoints(newPos, newNums);
    }

    //--------------------------------------------------------------------
    // PRIVATE: Tactical_function

    protected void doSetPoints(List<Vector3> newPos, int newNums)
    {
        // Rebuilds all offsets from scratch, in the order of sortedKeys; the agentDistribute list
        // for each key gives how many agents that group places.
        List<TacticalAgent> teamAgents = _tacticalGroup.TeamAgents;
        int teamCount = teamAgents.Count;
        float pathLength = MathUtility.GetPathLength(newPos, newNums);

        destinationOffset.Clear();

        // Agents that fit along the path at 0.6 spacing: a path of 2.0 gives CeilToInt(3.33) = 4.
        int maxSegmentAgent = Mathf.CeilToInt(pathLength / 0.6f);
        Vector3 extendDir = (newPos[newNums-1] - newPos[0]).normalized;
        // Horizontal direction at right angles to the straight line from the first point to the
        // last; rows are stacked along it.
        Vector3 splitDir = Vector3.Cross(extendDir, Vector3.up).normalized;
        int sequence = 0;

        for(int i=0; i<sortedKeys.Length; ++i)
        {
            int key = sortedKeys[i];
            List<int> distribute = agentDistribute[key];
            doTactical_Segment(sequence, distribute.Count, splitDir, newPos, newNums, pathLength);
            // Advances by the rows this group used: 9 agents at 4 per row take 3 rows, so the next
            // group starts 1.8 units further over.
            sequence += Mathf.CeilToInt((float)distribute.Count / maxSegmentAgent);
        }
    }
	
	/// <summary>
	/// Places one group starting at the given row; the row's base offset is row * 0.6 along
	/// extendDir, which doSetPoints passes as the sideways direction.
	/// </summary>
	protected void doTactical_Segment(int row, int agentCount, Vector3 extendDir, List<Vector3> newPos, int newNums, float pathLength)
	{
		int maxSegmentAgent = Mathf.CeilToInt(pathLength / 0.6f);			// 한 분대가 구성할 수 있는 최대 셀수

		// 9 agents at 4 per row give CeilToInt(2.25) = 3 rows, while 1 to 4 agents give 1; a count
		// of 0 gives 0 and also goes to the single-row branch.
		int segmentCount = Mathf.CeilToInt((float)agentCount / (float)maxSegmentAgent);	// 분대수 구하기 (최소 1)
        Vector3 offsetPos = extendDir * (row * 0.6f);

		if(1 < segmentCount)
		{
			doTactical_SplitSegment(agentCount, offsetPos, extendDir, newPos, newNums, pathLength);
		}
		// Oneline
		else 
		{
			doTactical_DispersedSegment(agentCount, offsetPos, newPos, newNums, pathLength);
		}
	}

	/// <summary>
	/// Appends agentsCount offsets spread evenly by distance along the polyline: the first at the
	/// start, the rest every pathLength/(agentsCount-1).
	/// </summary>
	protected void doTactical_DispersedSegment(int agentsCount, Vector3 offsetPos, List<Vector3> newPos, int newNums, float pathLength)
	{
        // A path 3.0 long with 4 agents gives a spacing of 1.0; Max keeps a single agent from
        // dividing by zero.
        float dist_between_agents = pathLength / Mathf.Max(1, agentsCount - 1);
        float remain_len_segment = dist_between_agents;
        // Offsets placed so far in this call, starting at 1 for the start point.
        int numPos = 1;
        Vector3 fullStart = newPos[0];
        Vector3 fullEnd = newPos[newNums-1];

        // 단 한명이라면 중앙 위치
        if(1 >= agentsCount)
        {
			// Half the straight start-to-end vector, so a lone agent, or an empty group, gets one
			// offset midway between the two ends rather than midway along the path.
			Vector3 halfPos = (fullEnd - fullStart) / 2;
			destinationOffset.Add(halfPos + offsetPos);
        }
        else 
        {
            destinationOffset.Add(offsetPos);
            for(int i=1; i<newNums; ++i)
            {
                Vector3 diffPos = (newPos[i] - newPos[i-1]);
                float segmentLen = diffPos.Size2D();

				// remain_len_segment is the distance still to go before the next offset; a segment
				// shorter than that just uses part of it up.
				if(segmentLen < remain_len_segment)
				{
					remain_len_segment -= segmentLen;
				}
				else if(segmentLen > remain_len_segment)
				{
					Vector3 middlePos = newPos[i-1];
					// Drops one offset per full spacing that fits in the segment. With spacing
					// 1.0, 0.4 left and a segment 2.5 long, offsets fall at 0.4, 1.4 and 2.4, and
					// 0.9 carries into the next segment.
					while(segmentLen > remain_len_segment)
					{
						segmentLen -= remain_len_segment;
						middlePos += remain_len_segment * diffPos.normalized;
						destinationOffset.Add(middlePos - fullStart + offsetPos);

						remain_len_segment = dist_between_agents;
						++numPos;
					}
					remain_len_segment -= segmentLen;
				}
				else 
				{
					// A segment ending exactly on the spacing puts the offset on its end point.
					destinationOffset.Add(newPos[i] - fullStart + offsetPos);
					remain_len_segment = dist_between_agents;
					++numPos;
				}
            }

            // If fewer offsets than agents were placed, for example when float rounding leaves the
            // last step just past the end, one more offset goes on the final point.
            if(numPos < agentsCount)
                destinationOffset.Add(offsetPos + (fullEnd - fullStart));
        }	
	}

	/// <summary>
	/// Breaks a group too long for one row into rows of at most maxSegmentAgent agents. Each row is
	/// laid along the full path, 0.6 further along extendDir than the row before.
	/// </summary>
	protected void doTactical_SplitSegment(int agentsCount, Vector3 offsetPos, Vector3 extendDir, List<Vector3> newPos, int newNums, float pathLength)
	{
        Vector3 fullEnd = newPos[newNums-1];
        int maxSegmentAgent = Mathf.CeilToInt(pathLength / 0.6f);					// 한 분대가 구성할 수 있는 최대 셀 수

        int segmentCount = Mathf.CeilToInt((float)agentsCount / (float)maxSegmentAgent);		// 분대수 구하기 (최소 1)

		Vector3 fullStart = fullEnd;
		Vector3 fullEndDirection = newPos[newNums-1];

		int segIdx = 0;
		while(segIdx < segmentCount)
		{
			// 9 agents at 4 per row give rows of 4, 4 and 1, while agentsCount goes 9, 5, 1, -3.
			int countAgentsInSegment = Mathf.Min(agentsCount, maxSegmentAgent);					// 분대에 속한 셀 수
			agentsCount -= maxSegmentAgent;

			doTactical_DispersedSegment(countAgentsInSegment, offsetPos, newPos, newNums, pathLength);

			++segIdx;
            offsetPos += extendDir * 0.6f;
		}
	}

	/// <summary>
	/// After the base work, lays the saved points out again when there are fewer offsets than
	/// aSize; nothing happens if SetPoints was never called.
	/// </summary>
	protected override void doBuildDirty(int aSize)
	{
		base.doBuildDirty(aSize);

        if(null != backPos && 0 < backPos.Count)
        {
            if(destinationOffset.Count < aSize)
            {
                doSetPoints(backPos, backPos.Count);
            }
        }
	}

	//--------------------------------------------------------------------
	// PRIVATE: Event_function

	protected override void OnTacticalTarget_Change(bool isForce)
	{
		// With no path set, each agent's current position relative to the first agent becomes its
		// offset, so the group keeps its present shape around the new destination.
		if(0 == destinationOffset.Count)
		{
			int agentCount = _tacticalGroup.TeamAgents.Count;
			if(0 < agentCount)
			{
				Vector3 firstLoc = _tacticalGroup.TeamAgents[0].Location;
				for(int i=0; i<agentCount; ++i)
				{
					destinationOffset.Add(_tacticalGroup.TeamAgents[i].Location - firstLoc);
				}
			}
		}

		base.OnTacticalTarget_Change(isForce);
	}

	public override Vector3 TargetPosition(int index, float zLookAhead) 
    {
		Vector3 destination = Vector3.zero;

        // Slots beyond the computed offsets get zero, which puts those agents on the destination
        // itself.
        if(index < destinationOffset.Count)
        {
			destination = destinationOffset[index];
        }

		return destination;
	}
}
