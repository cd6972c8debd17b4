/*
 * Places each agent straight behind the one before it: slot i sits 0.6 units along Vector3.back
 * times i, so slot 3 gives (0, 0, -1.8). Adding or removing agents needs no bookkeeping.
 */
using UnityEngine;
using Pathfinding;

public class TF_Normal : TacticalFormation
{
    public TF_Normal()
    {
    }

	//--------------------------------------------------------------------
	// PUBLIC: Tactical_function

	public override Vector3 TargetPosition(int index, float zLookAhead) 
    {
		return Vector3.back * 0.6f * index;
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
