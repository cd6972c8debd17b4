using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

/// <summary>
/// Offsets are read by index, so destinationOffset must hold an entry for every agent index used.
/// </summary>
public class TF_Swarm : TacticalFormation
{
    private List<Vector3> destinationOffset = new List<Vector3>();

	private int  maxPlacementAttempts = 10;
    private float radius = 3.0f;

    public TF_Swarm() {}

	//--------------------------------------------------------------------
	// PUBLIC: Tactical_function

    public override void ResetTactical()
    {
        base.ResetTactical();

        destinationOffset.Clear();
    }

	public override Vector3 TargetPosition(int index, float zLookAhead) 
    {
		Vector3 destination = Vector3.zero;
        // An index without a stored offset throws.
        destination.Set(destinationOffset[index].x, 0, destinationOffset[index].z + zLookAhead);

		return destination;
	}

	//--------------------------------------------------------------------
	// PRIVATE: Event_function
	
	protected override void OnTacticalGroup_AddAgent(TacticalAgent aAgent, int index)
	{
	}
	
	protected override void OnTacticalGroup_RemoveAgent(TacticalAgent aAgent, int index)
	{
	}
}
