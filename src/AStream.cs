/*
 * An occupiable stream that restores health or power to the occupying controller's team. The
 * influence trigger's occupied and lost events set or clear Controller and start or stop the
 * particles. While occupied, FixedUpdate gives RecoveryAmount to each team agent on the rtRecovery
 * timer.
 */
using UnityEngine;

public class AStream : Targetable {
    protected AIController Controller;

    [SerializeField]
    protected bool IsHealth = true;
    [SerializeField]
    protected int Time_Recovery = 5;
    [SerializeField]
    protected int RecoveryAmount = 2;
    [SerializeField]
    protected ParticleSystem theParticleSystem;
    [SerializeField]
    protected Trigger_DetectForces Influence;
    protected TimerElapsed rtRecovery;

    public override void Awake() {
        base.Awake();

        rtRecovery = new TimerElapsed(1f / Time_Recovery);
        if(null == Influence) {
            Influence = this.GetComponentInChildren<Trigger_DetectForces>();
        }
        if(null == theParticleSystem) {
            theParticleSystem = this.GetComponentInChildren<ParticleSystem>();
        }
        if(null != Influence) {
            Influence.OnNotify_ByOccupied += onNotify_ByOccupied;
            Influence.OnNotify_LostOccupied += onNotify_LostOccupied;
        }
    }
    public void Start() {
        if(null != theParticleSystem) {
            theParticleSystem.Stop();
        }
    }
    public override void Respawn() {
        if(null != theParticleSystem) {
            theParticleSystem.Stop();
        }
    }

    protected void onNotify_ByOccupied(AIController aiCtl) {
        if(null != aiCtl) {
            Controller = aiCtl;
            // The timer restarts on each capture.
            rtRecovery.Reset(0f);
            if(null != theParticleSystem) {
                theParticleSystem.Play();
            }
        }
    }
    protected void onNotify_LostOccupied() {
        Controller = null;
        if(null != theParticleSystem) {
            theParticleSystem.Stop();
        }
    }

    void FixedUpdate() {
        if(null != Controller && rtRecovery.IsReady()) {
            foreach(var each in Controller.TeamGroup.TeamAgents) {
                // In health mode every team agent heals; otherwise only AST_PowerBase agents gain
                // power and the rest are skipped.
                if(IsHealth) {
                    each.Instigator.ChangeHealth(RecoveryAmount);
                }
                else {
                    AST_PowerBase pBase = each.Instigator as AST_PowerBase;
                    if(null != pBase) {
                        pBase.ChangePower(RecoveryAmount);
                    }
                }
            }
        }
    }

}
