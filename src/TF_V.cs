/*
 * Forms a V that opens forward from index 0, which stays on the destination. Each following pair
 * sits one 0.6 step further out and further ahead, with odd indices on +x and even indices on -x.
 * Offsets are not turned by the group's facing.
 */
using UnityEngine;
using Pathfinding;

public class TF_V : TacticalFormation
{
    private Vector2 separation = Vector2.zero;

	public TF_V()
    {
        HasTransformRotation = false;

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
            // Index 1 gives (0.6, 0, 0.6), index 2 gives (-0.6, 0, 0.6), and index 3 gives (1.2,
            // 0, 1.2).
            destination.Set(separation.x * (index % 2 == 0 ? -1 : 1) * ((index - 1)/2 + 1), 
                0, 
                separation.y * ((index - 1)/2 + 1) + zLookAhead);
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
