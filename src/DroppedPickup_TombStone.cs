/*
 * A tombstone pickup that carries a team and a soldier ID; after the base setup, Awake resets them
 * to team -1 and soldier 0.
 */
using UnityEngine;

public class DroppedPickup_TombStone : DroppedPickup
{
    // Member Methods.
    public int TeamID { get; set; }
    public int SoliderID { get; set; }

    public override void Awake()
    {
        base.Awake();

        this.TeamID  = -1;
        this.SoliderID = 0;
    }

    protected override void doWaitActive()
    {
        base.doWaitActive();
    }
}
