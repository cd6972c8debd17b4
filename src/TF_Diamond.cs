/*
 * Places the leader at the origin with two flankers one row back. Every later agent trails behind
 * them, either in a single file or in a narrow double column.
 */
using UnityEngine;
using PathFinder2D.Core;

public class TF_Diamond : TacticalFormation {
	private bool backPositionOffset;
	private Vector2 separation = Vector2.zero;

	public TF_Diamond() {
		separation.Set(0.6f, 0.6f);
	}

	public override void ResetTactical() {
		base.ResetTactical();
		backPositionOffset = false;
	}

	public override Vector3 TargetPosition(int index, float zLookAhead) {
		var _vec = Vector3.zero;
		
		if (0 < index) {
			if (index < 3) {
				// Slots 1 and 2 sit at x = +0.6 and -0.6 and z = -0.6.
				_vec.Set(separation.x * (index % 2 == 0 ? -1 : 1), 0f, -separation.y + zLookAhead);
			} else if (backPositionOffset) {
				// Paired column at x ±0.3: slots 3 and 4 share z = -1.2, and slots 5 and 6 share z
				// = -1.8.
				_vec.Set(separation.x * (index % 2 == 0 ? -0.5f : 0.5f), 0f, -separation.y * ((index - 1) / 2 + 1) + zLookAhead);
			} else {
				// Single file at x 0: slot 4 lands at z = -1.8.
				_vec.Set(0f, 0f, -separation.y * (((float)index - 1)) + zLookAhead);
			}
		}

		return _vec;
	}

	protected override void OnTacticalGroup_AddAgent(TacticalAgent aAgent, int index) {
	}

	protected override void OnTacticalGroup_RemoveAgent(TacticalAgent aAgent, int index) {
	}
}
