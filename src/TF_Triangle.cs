/*
 * Places agents on the edges of an equilateral triangle, with index 0 at the apex on the
 * destination. The side length grows with the square root of the agent count. Agents are dealt to
 * three edges by index modulo 3 and placed along each edge by their turn on it. Offsets are turned
 * with the group's facing. agentsPerSide and length are recomputed after the base add or remove
 * handler runs.
 */
using UnityEngine;
using Pathfinding;

public class TF_Triangle : TF_Functions
{
    private int[] agentsPerSide = new int[3];
    private float length = 5.0f;

    public TF_Triangle() 
    {
        HasTransformRotation = true;
    }
    
	//--------------------------------------------------------------------
	// PUBLIC: Tactical_function

    public override void ResetTactical()
    {
        base.ResetTactical();

        agentsPerSide = new int[3];
    }

	public override Vector3 TargetPosition(int index, float zLookAhead) 
    {
        Vector3 destination = Vector3.zero;

        if(0 < index)
        {
            int idxSide = index % 3;
            // As in the square, relDist is turn/count flipped so the first agent on each edge sits
            // at 1: with 6 agents (2 per edge), index 1 gives 1 and index 4 gives 0.5.
            float relDist = (float)(index / 3) / (float)agentsPerSide[idxSide];
            relDist = 1.0f - (relDist - (int)relDist);

            // Triangle height, length times sqrt(3)/2; a length of 1.8 gives about 1.56.
            float normal_length = (length / 2.0f) * Mathf.Sqrt(3.0f);
            // default
            if(0 == idxSide)
            {
                // Edge 0 runs from the apex at relDist 0 to the rear corner on the +x side at
                // relDist 1.
                destination.Set(length / 2.0f * relDist, 0, -normal_length * relDist + zLookAhead);
            }

            // left
            else if(1 == idxSide)
            {
                // Rear edge at depth -height, running from x = -length/2 at relDist 0 to +length/2
                // at relDist 1.
                destination.Set(Mathf.Lerp(-length / 2.0f, length / 2.0f, relDist), 0, -normal_length + zLookAhead);
            }

            // right
            else 
            {
                // Mirror of edge 0 on the -x side.
                destination.Set(-length / 2.0f * relDist, 0, -normal_length * relDist + zLookAhead);
            }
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

            length = Mathf.Max(1, Mathf.Sqrt((float)agentCount)) * 0.6f;
            
            // per size
            for(int i=0; i<3; ++i)
            {
                // 10 agents give 4, 3 and 3 per edge, and a length of 0.6 * sqrt(10), about 1.9.
                agentsPerSide[i] = (agentCount / 3) + ((agentCount % 3) > i ? 1 : 0); 
            }
        }
	}
	
	protected override void OnTacticalGroup_RemoveAgent(TacticalAgent aAgent, int index)
	{
        base.OnTacticalGroup_RemoveAgent(aAgent, index);
        
		if(null != _tacticalGroup)
        {
			int agentCount = _tacticalGroup.TeamAgents.Count;

            length = Mathf.Max(1, Mathf.Sqrt((float)agentCount)) * 0.6f;

            // per size
            for(int i=0; i<3; ++i)
            {
                agentsPerSide[i] = (agentCount / 3) + ((agentCount % 3) > i ? 1 : 0); 
            }
        }
	}
}
