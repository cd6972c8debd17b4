/*
 * Base for formations that order agents by TeamRating. Adding or removing an agent only marks the
 * layout dirty. CheckDirty rebuilds the rating groups and slot order on the next use. A target
 * change then sends the agent in slot i to the destination plus TargetPosition(i), rotated by the
 * group's facing when HasTransformRotation is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathFinder2D.Core;

public class TF_Functions : TacticalFormation {
	/// <summary>
	/// Slot index to agent index in TeamAgents.
	/// </summary>
	protected int[] agentRearrange;
	protected int[] sortedKeys;
	/// <summary>
	/// TeamRating to the indices of the agents with that rating.
	/// </summary>
	protected Dictionary<int, List<int>> agentDistribute = new Dictionary<int, List<int>>();

	protected bool hasDirty = true;

	public TF_Functions() {
	}

	public override void ResetTactical() {
		base.ResetTactical();
		hasDirty = true;
		agentRearrange = null;
		agentDistribute.Clear();
	}

	public void CheckDirty() {
		if (hasDirty) {
			int _count = _tacticalGroup.TeamAgents.Count;
			doBuildDirty(_count);
			hasDirty = false;
		}
	}

	protected virtual void doHasDirty() {
		if (_tacticalGroup != null) {
			hasDirty = true;
		}
	}

	/// <summary>
	/// With no agents, the groups and slot order keep their previous contents.
	/// </summary>
	protected virtual void doBuildDirty(int aSize) {
		if (0 < aSize) {
			doBuildAgents();
			doRearrange();
		}
	}

	protected override void OnTacticalTarget_Change(bool isForce) {
		int count = _tacticalGroup.TeamAgents.Count;
		CheckDirty();
		if (_tacticalGroup != null && 0 < count) {
			Quaternion _groupRot = _tacticalGroup.ReverseCenterRotation(_tacticalDest);

			for (int i = 0; i < count; ++ i) {
				Vector3 centerTarget = TargetPosition(i, 0f);
				// TargetPosition is called with slot i, while the move goes to the agent stored in
				// that slot.
				Vector3 finalPos = _tacticalDest + (HasTransformRotation ? _groupRot * centerTarget : centerTarget);

				int agentIndex = agentRearrange[i];
				if (!isForce) {
					_tacticalGroup.TeamAgents[agentIndex].SetDestination(finalPos);
				} else {
					_tacticalGroup.TeamAgents[agentIndex].SetPosition(finalPos);
				}
			}
		}
	}

	protected override void OnTacticalGroup_AddAgent(TacticalAgent aAgent, int index) {
		// form dirty
		doHasDirty();
	}

	protected override void OnTacticalGroup_RemoveAgent(TacticalAgent aAgent, int index) {
		// form dirty
		doHasDirty();
	}

	protected void doBuildAgents() {
		int count = _tacticalGroup.TeamAgents.Count;
		agentDistribute.Clear();
		for (int i = 0; i < count; ++ i) {
			TacticalAgent agent = _tacticalGroup.TeamAgents[i];
			int teamRating = agent.TeamRating;

			List<int> indexes;
			if (!agentDistribute.TryGetValue(teamRating, out indexes)) {
				indexes = new List<int>();
				agentDistribute.Add(teamRating, indexes);
            }
			agentDistribute[teamRating].Add(i);
        }
	}

	/// <summary>
	/// Ratings run from highest to lowest, with ascending agent index inside each: ratings [1, 3,
	/// 1, 3] give sortedKeys [3, 1] and slot order [1, 3, 0, 2].
	/// </summary>
	protected virtual void doRearrange() {
		int msgAll = _tacticalGroup.TeamAgents.Count;
		agentRearrange = new int[msgAll];

		int distribute = agentDistribute.Keys.Count;
		sortedKeys = new int[distribute];
		agentDistribute.Keys.CopyTo(sortedKeys, 0);
		Array.Sort(sortedKeys);
		Array.Reverse(sortedKeys);

		int _newIndex = 0;
		for (int i = 0; i < distribute; ++ i) {
			int key = sortedKeys[i];
			List<int> indexList = agentDistribute[key];
			int agNumsPerThisRating = indexList.Count;

			indexList.Sort();
			for (int j = 0; j < agNumsPerThisRating; ++ j) {
				agentRearrange[_newIndex ++] = indexList[j];
			}
		}
	}
}
