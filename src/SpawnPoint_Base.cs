/*
 * Recolours a spawn point's base sprite and sets its TeamID whenever the influence trigger reports
 * a capture or a loss.
 */
using UnityEngine;

public class SpawnPoint_Base : SpawnPoint 
{
    [SerializeField] protected          SpriteRenderer          Base;
    [SerializeField] protected          Trigger_DetectForces    Influence;
    [SerializeField] protected          Color                   LostCR = Color.gray;

    // Member Methods.
    private void Awake()
    {
        // Falls back to the first Trigger_DetectForces on this object or its children; if none
        // exists, nothing is subscribed and the point never changes team.
        if (null == Influence)
        {
            Influence = GetComponentInChildren<Trigger_DetectForces>();
        }
        if (null != Influence)
        {
            Influence.OnNotify_ByOccupied += new Trigger_DetectForces.ENotify_ByOccupied(this.onNotify_ByOccupied);
            Influence.OnNotify_LostOccupied += new Trigger_DetectForces.ENotify_LostOccupied(this.onNotify_LostOccupied);
        }
    }

    protected virtual void setTeamInfo(int tID, Color tCR)
    {
        TeamID = tID;
        if (null != Base) { TweenColor.Begin(Base.gameObject, 0.6f, tCR); }
    }

    // Callback.
    protected void onNotify_ByOccupied(AIController aiCtl)
    {
        setTeamInfo(aiCtl.TeamID, aiCtl.TeamColor);
    }
    protected void onNotify_LostOccupied()
    {
        // A loss sets team -1 and fades to LostCR, which is grey unless set in the inspector.
        setTeamInfo(-1, LostCR);
    }
}
