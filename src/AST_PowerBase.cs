/*
 * Base for soldiers that use a regenerating power pool. Power is clamped between zero and
 * MaxPower, and each set raises OnNotify_PowerUpdate, which Respawn wires to the optional
 * powerBar. FixedUpdate adds getRegenAmount on the rtPower timer while below the maximum and
 * isEnable_Repower allows it. Subclasses change behaviour through the three virtual hooks.
 */
using UnityEngine;

public class AST_PowerBase : ASoldier {
    [SerializeField]
    protected int baseMaxPower = 100;
    [SerializeField]
    protected int MinPower = 10;
    protected int currPower = 1;

    [SerializeField]
    protected int Time_Repower = 2;
    [SerializeField]
    protected int Amount_Repower = 1;
    protected TimerElapsed rtPower;
    [SerializeField]
    protected HUDPowerBar powerBar;

    public event ENotify_Update OnNotify_PowerUpdate;

    public int MaxPower {
        get { return getMaxPower(); }
    }
    public int Power {
        get {
            return this.currPower;
        }
        set {
            // With MaxPower 100, setting 130 stores 100 and setting -5 stores 0.
            this.currPower = Mathf.Min(this.MaxPower, value);
            this.currPower = Mathf.Max(this.currPower, 0);
            if(null != OnNotify_PowerUpdate) {
                OnNotify_PowerUpdate(this.currPower);
            }
        }
    }

    public override void Awake() {
        base.Awake();
        rtPower = new TimerElapsed(1f / Time_Repower);
    }
    public override void Respawn() {
        base.Respawn();
        rtPower.Reset(0f);
        // The field is set directly, so no event fires; the bar is filled explicitly below.
        currPower = MaxPower;
        doAimUnlock();

        if(null != powerBar) {
            // Removed first, so each respawn leaves the bar subscribed once.
            OnNotify_PowerUpdate -= powerBar.UpdateValue;
            OnNotify_PowerUpdate += powerBar.UpdateValue;
            powerBar.SetMaxValue(MaxPower);
            powerBar.SetValue(currPower);
            powerBar.ShowValue(true);
        }
    }

    public override void FixedUpdate() {
        base.FixedUpdate();

        if(rtPower.IsReady() && currPower < MaxPower && isEnable_Repower()) {
            int rAmount = getRegenAmount();
            ChangePower(rAmount);
        }
        if(null != powerBar) {
            // Keeps the bar's maximum in step when research raises MaxPower.
            powerBar.CompareAndSetMaxValue(MaxPower);
        }
    }

    public override void StopFire() {
        base.StopFire();

        if(IsAlive) {
            doAimUnlock();
        }
    }

    public void ChangePower(int value) {
        int currP = Power;
        Power += value;
    }

    protected virtual bool isEnable_Repower() { return true; }
    protected virtual int getMaxPower() {
        return baseMaxPower;
    }
    protected virtual int getRegenAmount() {
        return Amount_Repower;
    }
}
