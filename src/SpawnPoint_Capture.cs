/*
 * Extends the base spawn point so each team change also fades the flag sprite to the team colour
 * over the same 0.6 seconds.
 */
using UnityEngine;

public class SpawnPoint_Capture : SpawnPoint_Base 
{
    [SerializeField] protected     SpriteRenderer             TeamFlags;

    // Member Methods.

    protected override void setTeamInfo(int tID, Color tCR)
    {
        base.setTeamInfo(tID, tCR);
        if (null != TeamFlags) { TweenColor.Begin(TeamFlags.gameObject, 0.6f, tCR); }
    }
}
