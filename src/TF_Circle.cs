/*
 * Lays agents out in rings by TeamRating, with the highest rating in the centre. doRearrange
 * builds the slot order and one ring per rating, and TargetPosition finds the ring for the agent
 * in each slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathFinder2D.Core;

public class TF_Circle : TF_Functions {
	/// <summary>
	/// One ring: its rating key, distance from the centre, and angle step between slots.
	/// </summary>
	private struct TFCircleElems {
		public float radius;
		public float theta;
		public int key;
	}
	private TFCircleElems[] elems;

	public TF_Circle() {
		HasTransformRotation = false;
	}

	public override void ResetTactical() {
		base.ResetTactical();
		elems = null;
	}

	public override Vector3 TargetPosition(int index, float zLookAhead) {
		var _vec = Vector3.zero;

		// start at first agent
		if (0 < index) {
			// The ring comes from the rating of the agent in this slot, but the angle uses the
			// slot index across all rings.
			int _agentIndexLoc = agentRearrange[index];
			TacticalAgent _agent = _tacticalGroup.TeamAgents[_agentIndexLoc];
			int _teamRating = _agent.TeamRating;
			for (int i = 0, count = elems.Length; i < count; ++ i) {
				if (_teamRating == elems[i].key) {
					_vec.Set(elems[i].radius * Mathf.Sin(elems[i].theta * index), 0f, elems[i].radius * Mathf.Cos(elems[i].theta * index));
					break;
				}
			}
		}

		return _vec;
	}

	/// <summary>
	/// Orders slots the way the base does, then builds one ring per rating in the same
	/// highest-first order.
	/// </summary>
	protected override void doRearrange() {
		int msgAll = _tacticalGroup.TeamAgents.Count;
		agentRearrange = new int[msgAll];

		int distribute = agentDistribute.Keys.Count;
		int[] sortedKeys = new int[distribute];
		elems = new TFCircleElems[distribute];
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

			int _agNums = agNumsPerThisRating;
			// reduce LEADER
			if (i == 0 && key == _tacticalGroup.TeamLeader.TeamRating) {
				_agNums -= 1;
			}
			elems[i].key = key;
			elems[i].theta = (2f * Mathf.PI) / _agNums;
			// Spacing is 0.6 until a ring has more than 10 members; at 20 members it widens to
			// 1.2.
			float radiusUnit = Mathf.Max(0.6f, agNumsPerThisRating * 0.06f);
			// Highest rating forms ring 0 at radius 0; each lower rating sits further out than the
			// ring inside it, by at least 0.6.
			elems[i].radius = (0 == i) ? 0f : elems[i - 1].radius + radiusUnit;
		}
	}
}
