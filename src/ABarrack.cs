/*
 * A capturable barrack that recruits soldiers for whichever controller holds it and rebuilds its
 * stock over time. Awake subscribes to the influence trigger's occupied, lost and conflicting
 * events, which call ByOccupied, LostOccupied and set the recruit pause. FixedUpdate then runs the
 * recruit timer while occupied and unpaused, and the regen timer whenever it is flagged.
 * CurrRecruitCount is the shared stock: each spawn takes one, each regen tick adds one, and the
 * RecruitPower bar mirrors it. Spawned units appear at the children of RecruitTrans in turn.
 */
using UnityEngine;
using System.Collections.Generic;

public class ABarrack : Targetable {

    protected AIController Controller;
    protected int TeamID = -1;
    protected Color TeamColor = Color.white;


    [SerializeField]
    protected List<SpriteRenderer> AllBodys;
    [SerializeField]
    protected Trigger_DetectForces Influence;


    [SerializeField]
    protected Transform RecruitTrans;
    [SerializeField]
    protected int MaxRecruitCount = 5;
    protected System.Collections.Generic.List<Transform> RecruitAllTrans;
    [SerializeField]
    protected int RecruitID = 0;
    protected int CurrRecruitCount = 5;
    [SerializeField]
    protected float RecruitTime = 1f;
    protected bool isRecruitPause = false;

    protected bool NeedRecruit;
    protected float RecruitElapse;

    [SerializeField]
    protected bool EnableRegen = true;
    [SerializeField]
    protected float RegenerationTime = 10f;

    protected bool NeedRegen = false;
    protected float RegenerationElapse;

    [SerializeField]
    protected HUDPowerBar RecruitPower;



    public override void Awake() {
        base.Awake();

        if(null == Influence) {
            Influence = this.GetComponentInChildren<Trigger_DetectForces>();
        }
        if(null != Influence) {
            Influence.OnNotify_ByOccupied += onNotify_ByOccupied;
            Influence.OnNotify_LostOccupied += onNotify_LostOccupied;
            Influence.OnNotify_Conflicting += onNotify_Conflicting;
        }
        // The stock starts full; RecruitTrans must be assigned, since its children are read here
        // without a null check.
        CurrRecruitCount = MaxRecruitCount;
        RecruitAllTrans = new List<Transform>();
        // Caches each child of RecruitTrans as a spawn point, in child order.
        for(int i = RecruitTrans.childCount, j = 0; j < i; ++j) {
            RecruitAllTrans.Add(RecruitTrans.GetChild(j));
        }
    }
    public void Start() {
        if(null != RecruitPower) {
            RecruitPower.SetMaxValue(MaxRecruitCount);
            RecruitPower.SetValue(CurrRecruitCount);
            RecruitPower.gameObject.SetActive(false);
        }
    }
    public override void Respawn() {
    }
    public void FixedUpdate() {
        // A conflict pause only holds back recruiting; regeneration keeps running.
        if(NeedRecruit && !isRecruitPause) {
            doRecruitUnit();
        }
        if(NeedRegen) {
            doRegenUnit();
        }
    }

    public void SetForceEnableLost(bool isEnable) {
        if(null != Influence) {
            Influence.EnableLost = isEnable;
        }
    }
    public void SetTeamInfo(int tID, Color tCR) {
        TeamID = tID;
        TeamColor = tCR;
        foreach(var each in AllBodys) {
            TweenColor.Begin(each.gameObject, 0.6f, tCR);
        }
    }
    public void ByOccupied(AIController aiCtl) {
        if(null != aiCtl) {
            Controller = aiCtl;
            this.isRecruitPause = false;
            // With an empty stock the controller is still stored but recruiting stays off and the
            // barrack keeps the neutral team -1 and white.
            NeedRecruit = canRecruitUnit();
            RecruitPower.gameObject.SetActive(true);
            if(NeedRecruit) {
                // The first unit appears one RecruitTime after capture, not at once.
                RecruitElapse = Time.time + RecruitTime;
                SetTeamInfo(aiCtl.TeamID, aiCtl.TeamColor);
            }
            else {
                SetTeamInfo(-1, Color.white);
            }
        }
    }
    public void LostOccupied() {
        this.isRecruitPause = false;
        NeedRecruit = false;
        Controller = null;
        SetTeamInfo(-1, Color.white);
        RecruitPower.gameObject.SetActive(false);
    }

    protected void onNotify_ByOccupied(AIController aiCtl) {
        this.ByOccupied(aiCtl);
    }
    protected void onNotify_LostOccupied() {
        this.LostOccupied();
    }
    protected void onNotify_Conflicting() {
        // Cleared again only by the next ByOccupied or LostOccupied.
        isRecruitPause = true;
    }

    protected void doRegenUnit() {
        // Regen switches itself off once the stock is back at MaxRecruitCount.
        if(CurrRecruitCount >= MaxRecruitCount) {
            NeedRegen = false;
            RegenerationElapse = 0;
        }
        // Adds one unit per RegenerationTime; with 10 and an empty stock of 5, the stock is full
        // again after about 50 seconds.
        if(NeedRegen && RegenerationElapse <= Time.time) {
            doRespawnUnit();
            RegenerationElapse = Time.time + RegenerationTime;
        }
    }
    protected bool canRecruitUnit() {
        return 0 < CurrRecruitCount;
    }
    protected void doRecruitUpdate() {
        RecruitPower.SetMaxValue(MaxRecruitCount);
        RecruitPower.SetValue(CurrRecruitCount);
    }
    protected void doRecruitUnit() {
        // Any of these ends the recruit run and sets the stock to 0 even if units were left, then
        // regen starts counting from zero.
        if(null == Controller || Controller.IsPauseAI || Controller.IsUpperLimit_Troops || 0 >= CurrRecruitCount) {
            this.NeedRecruit = false;
            this.CurrRecruitCount = 0;
            doRecruitUpdate();
            if(EnableRegen) {
                this.NeedRegen = true;
                this.RegenerationElapse = Time.time + RegenerationTime;
            }
        }
        // Checked after the stop branch, so a run stopped this tick spawns nothing.
        if(NeedRecruit && RecruitElapse <= Time.time) {
            doSpawnUnit();
            RecruitElapse = Time.time + RecruitTime;
        }
    }
    protected void doRespawnUnit() {
        ++CurrRecruitCount;
        doRecruitUpdate();
    }
    protected void doSpawnUnit() {
        // The index counts units already recruited: Max 5 with Curr 5 gives point 0, Curr 4 gives
        // point 1; with 3 points, index 4 wraps to point 1.
        int index = MaxRecruitCount - CurrRecruitCount;
        index %= RecruitAllTrans.Count;
        Vector3 inLoc = RecruitAllTrans[index].position;
        Controller.RecruitSoldier(inLoc, RecruitID);
        --CurrRecruitCount;
        doRecruitUpdate();
    }
}
