/*
 * Feeds the owner AI's team group with live opposing targets that enter this trigger, and removes
 * them when they leave or die, unsubscribing the death callback each time.
 */
using UnityEngine;

/// <summary>
/// AIの味方ターゲットを判定する
/// </summary>
public class Trigger_DetectTargetable : MonoBehaviour
{
    [SerializeField] protected     AIController Owner;

    // Callback.
    private void OnTriggerEnter(Collider collider)
    {
        ATargetable targetable = collider.GetComponent<ATargetable>();
        if (null != targetable && targetable.IsAlive && !targetable.IsSameTeam(Owner.TeamID))
        {
            targetable.OnNotify_TargetDied += new ATargetable.ENotify_TargetEvent(onNotifyAgentDied);

            Owner.TeamGroup.AddTarget(targetable);
        }
    }
    private void OnTriggerExit(Collider collider)
    {
        ATargetable targetable = collider.GetComponent<ATargetable>();
        if (null != targetable)
        {
            // Removal checks neither team nor life, so any targetable that leaves is dropped from
            // the group and unsubscribed.
            targetable.OnNotify_TargetDied -= new ATargetable.ENotify_TargetEvent(onNotifyAgentDied);

            Owner.TeamGroup.RemoveTarget(targetable);
        }
    }

    // Callback.
    protected void onNotifyAgentDied(ATargetable thisTarget, ATargetable thisKiller)
    {
        if (null != thisTarget)
        {
            thisTarget.OnNotify_TargetDied -= new ATargetable.ENotify_TargetEvent(onNotifyAgentDied);
            Owner.TeamGroup.RemoveTarget(thisTarget);
        }
    }
}
