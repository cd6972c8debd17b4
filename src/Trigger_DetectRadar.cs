/*
 * Keeps the owner's AllNoticeds list in step with live agents inside this trigger, either
 * teammates or opponents depending on detectSameTeam, and removes them on exit or death.
 */
using UnityEngine;

public class Trigger_DetectRadar : MonoBehaviour 
{
    [SerializeField] protected     AAgent Owner;
    [SerializeField] protected     bool  detectSameTeam = false;

    // Callback.
    private void OnTriggerEnter(Collider collider)
    {
        AAgent agent = collider.GetComponent<AAgent>();
        if (null != agent && Owner != agent && agent.IsAlive)
        {
            // Both branches reduce to detectSameTeam equalling IsSameTeam, so teammates are listed
            // only in same-team mode and opponents only otherwise; the owner itself is excluded
            // above.
            if ((true == detectSameTeam && true == Owner.IsSameTeam(agent)) ||
                (false == detectSameTeam && false == Owner.IsSameTeam(agent)))
            {
                if (Owner.AllNoticeds.IndexOf(agent) == -1)
                {
                    agent.OnNotify_TargetDied += new ATargetable.ENotify_TargetEvent(onNotifyAgentDied);
                    Owner.AllNoticeds.Add(agent);
                }
            }
        }
    }
    private void OnTriggerExit(Collider collider)
    {
        AAgent agent = collider.GetComponent<AAgent>();
        if (null != agent && Owner.AllNoticeds.IndexOf(agent) != -1)
        {
            // A newly built delegate for the same method and instance compares equal, so this
            // removes the subscription made on entry.
            agent.OnNotify_TargetDied -= new ATargetable.ENotify_TargetEvent(onNotifyAgentDied);
            Owner.AllNoticeds.Remove(agent);
        }
    }

    // Callback.
    protected void onNotifyAgentDied(ATargetable thisTarget, ATargetable thisKiller)
    {
        AAgent agent = thisTarget as AAgent;
        if (null != agent)
        {
            doExitAgent(agent);
        }
    }

    // Member Methods.
    protected void doExitAgent(AAgent agent)
    {
        if (null != agent && Owner.AllNoticeds.IndexOf(agent) != -1)
        {
            Owner.AllNoticeds.Remove(agent);
        }
    }
}
