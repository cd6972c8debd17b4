/*
 * Fills a grid of about √n rows around the leader at the origin, with 0.6 spacing. Later slots
 * alternate side to side and step further out.
 */
using System;
using UnityEngine;
using PathFinder2D.Core;

public class TF_Grid : TF_Functions {
	private int rows;
	private int columns;

	public TF_Grid() {
		HasTransformRotation = false;
	}

	public override void ResetTactical() {
		base.ResetTactical();

		rows = 0;
		columns = 0;
	}

	public override Vector3 TargetPosition(int index, float zLookAhead) {
		var _vec = Vector3.zero;

		// start at first agent
		if (0 < index) {
			// For the row, r moves along z and c moves along x; the sign alternates and the size
			// is ceil(half), giving steps 0, 1, -1, 2, -2.
			int r = index % rows;
			int c = index / rows;
			// < 2 grid make 1 * 2 grid left
			int rowSign = c % 2 == 0 ? -1 : 1;
			int colSign = r % 2 == 0 ? -1 : 1;

			rowSign *= c - (c / 2);
			colSign *= r - (r / 2);

			// With 9 agents there are 3 rows: slot 5 gives r 2 and c 1, so it lands at x 0.6, z
			// 0.6.
			_vec.Set(0.6f * rowSign, 0f, -0.6f * colSign);
		}

		return _vec;
	}

	protected override void OnTacticalGroup_AddAgent(TacticalAgent aAgent, int index) {
		base.OnTacticalGroup_AddAgent(aAgent, index);

		if (_tacticalGroup != null) {
			// Rows are the whole square root, at least 1: 10 agents give 3.
			rows = Mathf.Max(1, (int)Mathf.Sqrt(_tacticalGroup.TeamAgents.Count));
			columns = _tacticalGroup.TeamAgents.Count / rows;
		}
	}

	protected override void OnTacticalGroup_RemoveAgent(TacticalAgent aAgent, int index) {
		base.OnTacticalGroup_RemoveAgent(aAgent, index);

		if (_tacticalGroup != null) {
			rows = Mathf.Max(1, (int)Mathf.Sqrt(_tacticalGroup.TeamAgents.Count));
			columns = _tacticalGroup.TeamAgents.Count / rows;
		}
	}
}
