/*
 * Support unit that spends power to revive soldiers instead of attacking. While alive, each
 * FixedUpdate runs doCheckSpell: with enough power, revival candidates and troop room it starts a
 * cast that shows the light and tween, and after SpellTime it revives and ends the cast. Any
 * failed check, or dying, cancels a cast in progress. The attack goal and shooting overrides are
 * empty.
 */
using UnityEngine;

public class AST_God : AST_PowerBase {
    [SerializeField]
    protected SpriteRenderer SpellLight;
    [SerializeField]
    protected TweenScale TSLight;
    [SerializeField]
    protected int ReviveAmount = 3;
    [SerializeField]
    protected float SpellTime = 3f;

    protected float nextCastTime = 0f;
    protected bool inCasting = false;


    public override void Awake() {
        base.Awake();
    }
    public override void FixedUpdate() {
        base.FixedUpdate();

        if(IsAlive) {
            doCheckSpell();
        }
    }
    public override void Respawn() {
        base.Respawn();

        this.nextCastTime = 0f;
        this.inCasting = false;
        TSLight.enabled = false;
        SpellLight.enabled = false;
    }

    protected override void doDying(GameObject dmgCauser, Vector3 hitLoc, Vector3 hitMomentum) {
        base.doDying(dmgCauser, hitLoc, hitMomentum);

        stopCasting();
    }

    protected void doCheckSpell() {
        // Power from 0 up to MinPower minus one cancels the cast.
        if(MinPower > currPower && 0 <= currPower) {
            stopCasting();
            return;
        }

        // At least one entry is needed in either AllTS_Self or AllTS_Other.
        if(0 >= Controller.AllTS_Self.Count && 0 >= Controller.AllTS_Other.Count) {
            stopCasting();
            return;
        }

        if(Controller.IsUpperLimit_Troops) {
            stopCasting();
            return;
        }

        if(!inCasting) {
            startCasting();
        }
        else if(inCasting && nextCastTime <= Time.time) {
            finishedCasting();
            stopCasting();
        }
    }

    protected void stopCasting() {
        if(inCasting) {
            TSLight.ResetToBeginning();
            TSLight.enabled = false;
            SpellLight.enabled = false;
            inCasting = false;
        }
    }
    protected void startCasting() {
        if(!inCasting) {
            SpellLight.enabled = true;
            TSLight.enabled = true;
            TSLight.ResetToBeginning();
            nextCastTime = Time.time + SpellTime;
            inCasting = true;
        }
    }
    protected void finishedCasting() {
        int recCount = ReviveAmount + (null != ReasearchComp ? ReasearchComp.GodUpAmount : 0);

        // Revives as many as the power covers, capped by recCount: power 35, MinPower 10 and
        // ReviveAmount 3 give 3; power 25 gives 2.
        int currCount = this.currPower / this.MinPower;
        currCount = Mathf.Min(currCount, recCount);

        // ReviveSoldier gets false when AllTS_Other has entries, true otherwise.
        bool isAlly = 0 < Controller.AllTS_Other.Count;
        bool isSuccess = Controller.ReviveSoldier(!isAlly, currCount);
        if(isSuccess) {
            // Power is spent only on success; the Power setter clamps at zero and notifies
            // listeners.
            Power -= MinPower * currCount;
        }
    }
    protected override void doCheckAttackGoal(int index, bool isCtrlAMode) {}
    protected override void doTakeAimAndShoot() {}

    protected override int getRegenAmount() {
        return base.getRegenAmount() + (null != ReasearchComp ? ReasearchComp.GodUpRegen : 0);
    }
}
