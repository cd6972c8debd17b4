/*
 * Gives each agent a random offset inside a circle of radius 3 around the destination, kept in a
 * list in agent order. A new agent's spot is redrawn up to 10 times while it lies closer than 0.6
 * to an existing spot, and the last draw is kept either way. Removing an agent drops the offset at
 * its index.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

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
        // Indexes the list directly, so index must be below the number of offsets added;
        // zLookAhead moves the spot along z.
        destination.Set(destinationOffset[index].x, 0, destinationOffset[index].z + zLookAhead);

		return destination;
	}

	//--------------------------------------------------------------------
	// PRIVATE: Event_function
	
	protected override void OnTacticalGroup_AddAgent(TacticalAgent aAgent, int index)
	{
		// A random spot within the radius, tried again while it lands within 0.6 of another.
		Vector3 offset = Vector3.zero;
		for (int attempt = 0; attempt < maxPlacementAttempts; ++attempt)
		{
			Vector2 r = Random.insideUnitCircle * radius;
			offset.Set(r.x, 0f, r.y);
			if (!destinationOffset.Exists(o => (o - offset).magnitude < 0.6f))
			{
				break;
			}
		}
		// Clamped so that an index past the end appends instead of throwing.
		destinationOffset.Insert(Mathf.Min(index, destinationOffset.Count), offset);
	}
	
	protected override void OnTacticalGroup_RemoveAgent(TacticalAgent aAgent, int index)
	{
		if (index < destinationOffset.Count)
		{
			destinationOffset.RemoveAt(index);
		}
	}
}
