using System.Collections.Generic;
using UnityEngine;
using PathFinder2D.Core;

public class TF_Leapfrog : TacticalFormation {
	protected float Separation_Groups = 5f;

	List<Vector3> destinationOffset = new List<Vector3>();

	public TF_Leapfrog() {
	}

	public override void ResetTactical() {
		base.ResetTactical();
		destinationOffset.Clear();
	}

	public override Vector3 TargetPosition(int index, float zLookAhead) {
		return destinationOffset[index];
	}

	protected override void OnTacticalGroup_AddAgent(TacticalAgent aAgent, int index) {
		// add a new formation position
		if (_tacticalGroup != null) {
			// Even indices spread left from the origin, odd indices right of a second group 5
			// units away; index 0 sits at the origin.
			int _col = index % 2;
			Vector3 _vec = Vector3.zero;
			_vec.x = 0.6f * (_col == 0 ? -1 : 1) * (index / 2);
			if (_col == 1) {
				_vec.x += Separation_Groups;
			}
			destinationOffset.Add(_vec);
		}
	}

	protected override void OnTacticalGroup_RemoveAgent(TacticalAgent aAgent, int index) {
		// remove formation position
		if (-1 < index) {
			// The last slot goes, as in TF_Charge, so a joining agent gets a free slot.
			destinationOffset.RemoveAt(destinationOffset.Count - 1);
		}
	}
}
