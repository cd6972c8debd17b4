/*
 * Uses the V's paired layout but trails backward: each pair sits 0.6 further out and 0.6 further
 * behind, odd indices on +x and even on -x. Offsets are turned with the group's facing, and agent
 * events need no bookkeeping.
 */
using UnityEngine;
using Pathfinding;

public class TF_Wedge : TacticalFormation
{
    private Vector2 separation = Vector2.zero;

	public TF_Wedge() 
    {
        HasTransformRotation = true;

        separation.Set(0.6f, 0.6f);
    }

    //--------------------------------------------------------------------
    // PUBLIC: Tactical_function

    public override void ResetTactical()
    {
		base.ResetTactical();
    }

	public override Vector3 TargetPosition(int index, float zLookAhead) 
    {
		Vector3 destination = Vector3.zero;

        if(0 < index)
        {
            // Index 1 gives (0.6, 0, -0.6), and index 4 gives (-1.2, 0, -1.2).
            destination.Set(separation.x * (index % 2 == 0 ? -1 : 1) * ((index - 1)/2 + 1), 
                0, 
                -separation.y * ((index - 1)/2 + 1) + zLookAhead);
        }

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
