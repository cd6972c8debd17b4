/*
 * Medic that heals a wounded teammate with a traction line while spending power. FixedUpdate
 * rescans for a target on the rtCheckTarget timer, and doTakeAimAndShoot draws the line and heals
 * on the rtHealthing timer. Power regenerates only while the line is off, through the
 * isEnable_Repower override, and the attack goal override is empty.
 */
using UnityEngine;

public class AST_Medic : AST_PowerBase {
    [SerializeField]
    protected LineRenderer TractionLine;
    [SerializeField]
    protected int Time_CheckTarget = 2;
    [SerializeField]
    protected int Time_Health = 2;
    protected TimerElapsed rtCheckTarget;
    protected ATargetable healthTarget;
    protected TimerElapsed rtHealthing;

    public override void Awake() {
        base.Awake();
        // Both timers are built from the reciprocal of their Time_ settings, so a larger setting
        // gives a shorter period.
        rtCheckTarget = new TimerElapsed(1f / Time_CheckTarget);
        rtHealthing = new TimerElapsed(1f / Time_Health);
    }
    public override void Respawn() {
        base.Respawn();
        rtCheckTarget.Reset(0f);
        rtHealthing.Reset(0f);
    }

    protected override void doCheckAttackGoal(int index, bool isCtrlAMode) {}

    protected ATargetable findLeastAndClosestTarget() {
        Vector3 currLocation = this.Location;
        ATargetable nextTarget = null;

        TacticalGroup tGroup = Controller.TeamGroup;
        int count = tGroup.TeamAgents.Count;
        // Only teammates closer than 5 units count, and the closest one not at full health wins,
        // whatever its health level.
        float closestDistance = 5f;
        for(int i = 0; i < count; ++i) {
            AAgent tAct = tGroup.TeamAgents[i].Instigator as AAgent;
            if(this != tAct && null != tAct && tAct.IsAlive) {
                float targetDist = Vector3.Distance(tAct.Location, currLocation);
                float healthPer = tAct.Health / tAct.MaxHealth;
                if(targetDist < closestDistance && 1f > healthPer) {
                    nextTarget = tAct;
                    closestDistance = targetDist;
                }
            }
        }
        return nextTarget;
    }

    public override void FixedUpdate() {
        base.FixedUpdate();

        if(IsAlive && rtCheckTarget.IsReady()) {
            healthTarget = findLeastAndClosestTarget();
        }
    }
    protected override void doAimUnlock() {
        TractionLine.enabled = false;
        healthTarget = null;
    }

    protected override void doTakeAimAndShoot() {
        if(null == healthTarget) {
            doAimUnlock();
            return;
        }

        // A running beam lasts until power hits 0, but starting a new one needs more than
        // MinPower.
        if(TractionLine.enabled && 0 == currPower) {
            doAimUnlock();
            return;
        }
        else if(!TractionLine.enabled && MinPower >= currPower && 0 <= currPower) {
            doAimUnlock();
            return;
        }

        Vector3 tarLoc = healthTarget.Location - Location;
        Vector3 lineVtx = Vector3.zero;
        lineVtx.x = tarLoc.x;
        // World z goes into the line's y, with z fixed at -0.5.
        lineVtx.y = tarLoc.z;
        lineVtx.z = -0.5f;
        if(!TractionLine.enabled) {
            TractionLine.enabled = true;
        }
        TractionLine.SetPosition(1, lineVtx);

        if(rtHealthing.IsReady()) {
            // Each heal tick costs one power and heals getAmount, which is 2 plus the research
            // bonus.
            --Power;
            healthTarget.ChangeHealth(getAmount());
        }
    }

    protected override bool isEnable_Repower() {
        return !TractionLine.enabled;
    }
    protected override int getMaxPower() {
        return base.getMaxPower() + (null != ReasearchComp ? ReasearchComp.MedicUpMP : 0);
    }

    protected int getAmount() {
        return 2 + (null != ReasearchComp ? ReasearchComp.MedicUpAmount : 0);
    }
    protected override int getRegenAmount() {
        return base.getRegenAmount() + (null != ReasearchComp ? ReasearchComp.MedicUpRegen : 0);
    }
}
