using System.Collections.Generic;
using UnityEngine;
using PathFinder2D.Core;

public class TF_Charge : TacticalFormation {
	protected int PerRowAgents = 2;
	protected Vector2 separation = Vector2.zero;

	private List<Vector3> offset = new List<Vector3>();

	public TF_Charge() {
		separation.Set(0.6f, 0.6f);
	}

	public override void ResetTactical() {
		base.ResetTactical();

		offset.Clear();
	}

	public override Vector3 TargetPosition(int index, float zLookAhead) {
		return offset[index];
	}

	protected override void OnTacticalGroup_AddAgent(TacticalAgent aAgent, int index) {
		// add a new formation position
		if (_tacticalGroup != null) {
			// Rows of PerRowAgents; slot 0 of a row sits on the centre line, others alternate
			// right and left at growing width, each row 0.6 further back.
			int _row = offset.Count / PerRowAgents;
			int _index = offset.Count % PerRowAgents;
			if (0 == _index) {
				offset.Add(new Vector3(0f, 0f, -separation.y * _row));
			} else {
				offset.Add(new Vector3(separation.x * (_index % 2 == 0 ? -1 : 1) * ((_index - 1) / 2 + 1), 0f, -separation.y * _row));
			}
		}
	}

	protected override void OnTacticalGroup_RemoveAgent(TacticalAgent aAgent, int index) {
		// remove formation position
		if (-1 < index) {
			// The last slot is removed, so the slots stay the first Count of the pattern and each
			// later agent moves up one; a joining agent then gets a free slot.
			offset.RemoveAt(offset.Count - 1);
		}
	}
}
