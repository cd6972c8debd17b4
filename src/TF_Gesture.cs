/*
 * Turns a drawn path of points into formation offsets relative to the path's first point.
 * SetPoints keeps a copy of the path so a rebuild can lay it out again when more agents join than
 * there are offsets. A single rating spreads along the path, or stacks sideways rows when the path
 * is too short. Several ratings each get their own rows, highest rating first, using the base
 * class's sortedKeys. With no path, a target change keeps the group's current shape.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathFinder2D.Core;

public class TF_Gesture : TF_Functions {
	private List<Vector3> destinationOffset = new List<Vector3>();
	private List<Vector3> backPos = new List<Vector3>();

	public TF_Gesture() {
		HasTransformRotation = false;
	}

	public override void ResetTactical() {
		base.ResetTactical();
		destinationOffset.Clear();
	}

	#region Override Funcitons
	// DRAW START POINT
	public override Vector3 SpawnPosition(float zLookAhead) {
		// The drawing starts from the group centre.
		return _tacticalGroup.CenterPosition();
	}

	// DRAW THE POINTS
	public override Vector3 FormationPosition(Vector3 destination, float zLookAhead) {
		if (agentRearrange != null) {
			// Moves the drawn destination by the leader's offset from the group centre, once a
			// slot order exists.
			Vector3 _location = _tacticalGroup.TeamLeader.Location;
			Vector3 _center = _tacticalGroup.CenterPosition();
			Vector3 _change = _location - _center;
			return destination + _change;
        }
		return base.FormationPosition(destination, zLookAhead);
	}
	#endregion

	#region OverrideFunctions
	public void SetPoints(List<Vector3> newPos, int newNums) {
		backPos.Clear();
		for (int i = 0; i < newNums; ++ i) {
			// Reads only the first newNums points; newPos must hold at least that many.
			backPos.Add(newPos[i]);
		}

		doSetPoints(newPos, newNums);
	}

	protected void doSetPoints(List<Vector3> newPos, int newNums) {
		int distribute = agentDistribute.Keys.Count;
		// More than one rating needs sortedKeys, which is filled by the base doRearrange during
		// CheckDirty.
		if (1 < distribute) {
			setMultiRating(newPos, newNums);
		} else {
			setSingleRating(newPos, newNums);
		}
	}

	protected void setMultiRating(List<Vector3> newPos, int newNums) {
		List<TacticalAgent> agents = _tacticalGroup.TeamAgents;
		int agentsCount = agents.Count;
		float pathLength = MathUtility.GetPathLength(newPos, newNums);

		destinationOffset.Clear();

		// One row holds one agent per 0.6 of path length, rounded up: a 1.8-long path holds 3.
		int prepareMaxRow = Mathf.CeilToInt(pathLength / 0.6f);
		Vector3 moveBackward = (newPos[0] - newPos[newNums - 1]).normalized;
		// moveSide is level and at right angles to the line from the last point back to the first;
		// rows stack along it.
		Vector3 moveSide = Vector3.Cross(moveBackward, Vector3.up).normalized;
		int _row = 0;
		for (int i = 0; i < sortedKeys.Length; ++ i) {
			int key = sortedKeys[i];
			List<int> indexList = agentDistribute[key];
			doTactical_Segment(
				_row,
				indexList.Count,
				moveSide,
				newPos,
				newNums,
				pathLength);

			// The next rating starts past the rows this one used: with 3 per row, 7 agents take 3
			// rows.
			_row += Mathf.CeilToInt((float)indexList.Count / (float)prepareMaxRow);
		}
	}

	protected void setSingleRating(List<Vector3> newPos, int newNums) {
		List<TacticalAgent> agents = _tacticalGroup.TeamAgents;
		int agentsCount = agents.Count;
		float pathLength = MathUtility.GetPathLength(newPos, newNums);
		float formationUnitLength = agentsCount * 0.6f;

		destinationOffset.Clear();

		// With 0.6 per agent, 5 agents need 3.0 of path; a shorter path is cut into sideways rows.
		if (pathLength < formationUnitLength) {
			Vector3 moveBackward = (newPos[0] - newPos[newNums - 1]).normalized;
			Vector3 moveSide = Vector3.Cross(moveBackward, Vector3.up).normalized;

			doTactical_SplitSegment(agentsCount, Vector3.zero, moveSide, newPos, newNums, pathLength);
		} else {
			doTactical_DispersedSegment(agentsCount, Vector3.zero, newPos, newNums, pathLength);
		}
	}

	protected void doTactical_Segment(int row, int agentCount, Vector3 extendDir, List<Vector3> newPos, int newNums, float pathLength) {
		// Fits on one row, so the agents spread along the whole path; otherwise they split into
		// rows.
		int prepareMaxRow = Mathf.CeilToInt(pathLength / 0.6f);
		int _restRow = Mathf.CeilToInt((float)agentCount / (float)prepareMaxRow);

		Vector3 newPosStart = extendDir * (row * 0.6f);
		if (1 >= _restRow) {
			doTactical_DispersedSegment(agentCount, newPosStart, newPos, newNums, pathLength);
		} else {
			doTactical_SplitSegment(agentCount, newPosStart, extendDir, newPos, newNums, pathLength);
		}
	}

	protected void doTactical_DispersedSegment(int agentsCount, Vector3 offsetPos, List<Vector3> newPos, int newNums, float pathLength) {
		// The spacing is the arc length divided by the gaps: a 3-long path with 4 agents puts
		// points at 0, 1, 2 and 3 along it.
		float preVectDistance = pathLength / Mathf.Max(1, agentsCount - 1);
		float restDistance = preVectDistance;
		int findCounter = 1;
		Vector3 firstPoint = newPos[0];
		Vector3 lastPoint = newPos[newNums - 1];
		if (1 >= agentsCount) {
			// A single agent goes halfway along the straight line between the path's ends.
			Vector3 assign = (lastPoint - firstPoint) / 2f;
			destinationOffset.Add(assign + offsetPos);
		} else {
			destinationOffset.Add(offsetPos);
			for (int j = 1; j < newNums; ++ j) {
				Vector3 oldPoint = newPos[j] - newPos[j - 1];
				float dist = oldPoint.Size2D();

				// 1. if REST DIST BIGGER than PERPOINT DIST;
				//    REST - PERPOINT
				if (restDistance > dist) {
					restDistance -= dist;
					continue;
				}

				// 2. if PERPOINT DIST BIGGER than REST DIST;
				//    ADD A POINT EACH REST ALONG THE PIECE & PERPOINT - LEFTOVER
				if (restDistance < dist) {
					Vector3 huaPoint = newPos[j - 1];
					// Drops a point every spacing along this piece, and the leftover counts toward
					// the next piece.
					while (restDistance < dist) {
						huaPoint += restDistance * oldPoint.normalized;
						destinationOffset.Add(huaPoint - firstPoint + offsetPos);
						dist -= restDistance;
						restDistance = preVectDistance;
						++ findCounter;
					}
					restDistance -= dist;
					continue;
				}

				// 3. if REST DIST IS EQUAL 2 PERPDIST
				//    HUA ONE POINT
				if (restDistance == dist) {
					destinationOffset.Add(newPos[j] - firstPoint + offsetPos);
					restDistance = preVectDistance;
					++ findCounter;
					continue;
				}
			}

			// 未填充满点数和偏移量
			if (findCounter < agentsCount) {
				destinationOffset.Add(offsetPos + (lastPoint - firstPoint));
			}
		}
	}

	protected void doTactical_SplitSegment(int agentsCount, Vector3 offsetPos, Vector3 extendDir, List<Vector3> newPos, int newNums, float pathLength) {
		Vector3 preFirstPoint = newPos[newNums - 1];
		int prepareMaxRow = Mathf.CeilToInt(pathLength / 0.6f);
		int nowMaxRow = Mathf.CeilToInt((float)agentsCount / (float)prepareMaxRow);

		Vector3 firstPoint = preFirstPoint;
		Vector3 lastPoint = newPos[newNums - 1];
		
		for (int i = 0; i < nowMaxRow; ++ i) {
			// Each row takes up to prepareMaxRow agents and the last takes the rest: 7 agents with
			// 3 per row give 3, 3 and 1, each row 0.6 further along extendDir.
			int restPer = Mathf.Min(agentsCount, prepareMaxRow);
			agentsCount -= prepareMaxRow;
			doTactical_DispersedSegment(restPer, offsetPos, newPos, newNums, pathLength);
			offsetPos = offsetPos + extendDir * 0.6f;
		}
	}

	protected override void doBuildDirty(int aSize) {
		base.doBuildDirty(aSize);

		// Lays the stored path out again once the offsets no longer cover every agent.
		if (backPos != null && 0 < backPos.Count && destinationOffset.Count < aSize) {
			doSetPoints(backPos, backPos.Count);
		}
	}

	protected override void OnTacticalTarget_Change(bool isForce) {
		if (destinationOffset.Count == 0) {
			int agentsCount = _tacticalGroup.TeamAgents.Count;
			if (0 < agentsCount) {
				// Built in slot order, since slot i is filled by agent agentRearrange[i].
				CheckDirty();
				Vector3 worldCenter = _tacticalGroup.TeamAgents[0].Location;
				for (int i = 0; i < agentsCount; ++ i) {
					// Offsets are taken from agent 0, so the group moves keeping its present
					// shape.
					destinationOffset.Add(_tacticalGroup.TeamAgents[agentRearrange[i]].Location - worldCenter);
				}
			}
		}

		base.OnTacticalTarget_Change(isForce);
	}

	public override Vector3 TargetPosition(int index, float zLookAhead) {
		var _vec = Vector3.zero;

		// Slots with no offset go to the destination itself.
		if (index < destinationOffset.Count) {
			_vec = destinationOffset[index];
		}

		return _vec;
	}
	#endregion
}
