/*
 * Places followers on a circular arc behind the team leader (concave) or bulging forward (convex).
 * Each add or remove resets the angle step and radius from the agent count.
 */
using UnityEngine;
using PathFinder2D.Core;

public class TF_Arc : TF_Functions {
	private float theta;
	private float radius = 3f;
	private bool concave = true;

	public TF_Arc(bool cc) {
		concave = cc;
	}

	public override void ResetTactical() {
		base.ResetTactical();
		theta = 0f;
	}

	public override Vector3 TargetPosition(int index, float zLookAhead) {
		// Odd slots turn right and even slots turn left. Slots 1 and 2 take one step and slots 3
		// and 4 take two: with 4 agents, theta is π/8, radius 1.2, and slot 3 lands near (0.85, 0,
		// -0.35).
		var _theta = theta * ((index - 1) / 2 + 1) + (concave ? 0f : Mathf.PI);
		var _vec = Vector3.zero;
		if (_tacticalGroup.TeamAgents[index] != _tacticalGroup.TeamLeader) {
			_vec.Set(radius * Mathf.Sin(_theta) * (index % 2 == 0 ? -1 : 1), 0f, radius * Mathf.Cos(_theta) + radius * (concave ? -1 : 1));
			_tacticalGroup.TeamLeader.CachedTransform.TransformPoint(_vec);
		}
		return _vec;
	}

	protected override void OnTacticalGroup_AddAgent(TacticalAgent aAgent, int index) {
		base.OnTacticalGroup_AddAgent(aAgent, index);

		if (_tacticalGroup != null) {
			int aliveCount = _tacticalGroup.TeamAgents.Count;
			theta = Mathf.PI / (aliveCount * 2);
			radius = aliveCount * 0.6f / 2f;
		}
	}

	protected override void OnTacticalGroup_RemoveAgent(TacticalAgent aAgent, int index) {
		base.OnTacticalGroup_RemoveAgent(aAgent, index);

		if (_tacticalGroup != null) {
			int aliveCount = _tacticalGroup.TeamAgents.Count;
			theta = Mathf.PI / (aliveCount * 2);
			radius = aliveCount * 0.6f / 2f;
		}
	}
}
