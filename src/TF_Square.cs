/*
 * Arranges agents on the outline of a square whose side grows with the square root of the agent
 * count. Agents are dealt to the four sides by index modulo 4, and agentsPerSide holds how many
 * each side gets. Both agentsPerSide and length are recomputed on each add or remove event, after
 * the base handler runs. Index 0 stays on the destination, and offsets are not turned by the
 * group's facing.
 */
using UnityEngine;
using Pathfinding;

public class TF_Square : TF_Functions
{
    private int[] agentsPerSide = new int[4];
    private float length = 5.0f;

    public TF_Square() 
    {
        HasTransformRotation = false;
    }
    
	//--------------------------------------------------------------------
	// PUBLIC: Tactical_function

    public override void ResetTactical()
    {
        base.ResetTactical();

        agentsPerSide = new int[4];
    }

    public override Vector3 FormationPosition(Vector3 destination, float zLookAhead)
    {
        if(null != agentRearrange)
        {
            Vector3 leaderPos = _tacticalGroup.TeamLeader.Location;
            Vector3 centerPos = _tacticalGroup.CenterPosition();

            // The destination is shifted by the leader's offset from the group's average position:
            // a leader at (4,0,0) with a centre at (1,0,0) moves it by (3,0,0).
            return destination + (leaderPos - centerPos);
        }

        return base.FormationPosition(destination, zLookAhead);
    }

	public override Vector3 TargetPosition(int index, float zLookAhead) 
    {
		Vector3 destination = Vector3.zero;

        if(0 < index)
        {
            int idxSide = index % 4;
            float startDist = 0.6f * agentsPerSide[idxSide];
            // relDist is this agent's turn on its side divided by that side's count, then flipped
            // so the first agent on each side is at 1. With 8 agents (2 per side), index 1 gives
            // 0/2, flipped to 1, and index 5 gives 1/2, flipped to 0.5.
            float relDist = (float)(index / 4) / (float)agentsPerSide[idxSide];
            relDist = 1.0f - (relDist - (int)relDist);

            // default
            if(0 == idxSide)
                destination.Set(length * relDist, 0, zLookAhead);

            // right
            else if(1 == idxSide)
                destination.Set(length, 0, -length * (1-relDist) + zLookAhead);

            // back
            else if(2 == idxSide)
                destination.Set(length * relDist, 0, -length + zLookAhead);

            // left
            else 
                destination.Set(0, 0,  -length * relDist + zLookAhead);
        }

		return destination;
	}

	//--------------------------------------------------------------------
	// PRIVATE: Event_function
	
	protected override void OnTacticalGroup_AddAgent(TacticalAgent aAgent, int index)
	{
		base.OnTacticalGroup_AddAgent(aAgent, index);
        
		if(null != _tacticalGroup)
        {
			int agentCount = _tacticalGroup.TeamAgents.Count;

            // Side length is 0.6 times the square root of the count, never below 0.6: 9 agents
            // give 1.8, and 0 or 1 agents give 0.6.
            length = Mathf.Max(1, Mathf.Sqrt((float)agentCount)) * 0.6f;

            // per size
            for(int i=0; i<4; ++i)
            {
                // Splits the count as evenly as possible, with earlier sides taking the remainder:
                // 10 agents give 3, 3, 2, 2.
                agentsPerSide[i] = (agentCount / 4) + ((agentCount % 4) > i ? 1 : 0); 
            }
        }
	}
	
	protected override void OnTacticalGroup_RemoveAgent(TacticalAgent aAgent, int index)
	{
        base.OnTacticalGroup_RemoveAgent(aAgent, index);
        
		if(null != _tacticalGroup)
        {
			// RemoveAgent raises this event after shrinking the list, so the count already leaves
			// out the removed agent.
			int agentCount = _tacticalGroup.TeamAgents.Count;

            length = Mathf.Max(1, Mathf.Sqrt((float)agentCount)) * 0.6f;

            // per size
            for(int i=0; i<4; ++i)
            {
                agentsPerSide[i] = (agentCount / 4) + ((agentCount % 4) > i ? 1 : 0); 
            }
        }
	}
}
