/*
 * Shared soldier behaviour: research-driven armor, shield and attack, a move animation, and
 * capture eligibility. Respawn resets this state, refills the shield and wires up the child weapon
 * or spawns a default one. PossessedBy and UnPossessed set and clear the controller's research
 * component, which every bonus reads, so bonuses apply only while possessed. Incoming damage is
 * taken by the shield first and reduced by armor after that, while notifyTakeDamage tracks
 * attacking teams to set CanCaptive.
 */
using UnityEngine;

public class ASoldier : AAgent {
    [SerializeField]
    protected int InitialArmor = 1;
    [SerializeField]
    protected float armorUpFactor = 1f;
    [SerializeField]
    protected float InitialShield = 1f;
    [SerializeField]
    protected float damageUpFactor = 1f;
    [SerializeField]
    protected AudioClip DeathSound;
    [SerializeField]
    protected SpriteRenderer TeamFlags;

    protected ReasearchComponent ReasearchComp;
    protected float currentShield;
    protected int dmgTeamID = -1;
    [SerializeField]
    protected TweenPosition MoveTP_Anim;
    [SerializeField]
    protected bool enableMoveTPAnim = true;
    protected bool prevIsMoving = false;

    public int CurrentArmor {
        get {
            int ret = InitialArmor;
            if(null != ReasearchComp) {
                ret += ReasearchComp.SoldierArmorUP;
            }
            return ret;
        }
    }
    public int CurrentShield {
        get { return (int)currentShield; }
    }
    public int MaxShield {
        get {
            float ret = InitialShield;
            if(null != ReasearchComp) {
                ret += ReasearchComp.SoldierShieldUP;
            }
            // The cast truncates, so a shield of 1.5 gives 1.
            return (int)ret;
        }
    }

    public override void Respawn() {
        base.Respawn();
        this.SetLeader(false);
        this.dmgTeamID = -1;
        this.prevIsMoving = false;
        this.currentShield = MaxShield;
        CurrWeapon = this.GetComponentInChildren<Weapon>();
        if(null != CurrWeapon) {
            CurrWeapon.InitializeComponent();
            CurrWeapon.PossessedBy(this);
            CurrWeapon.Activate();
        }
        else {
            SpawnDefaultWeapon();
        }
    }

    public override void PossessedBy(AIController Control, TacticalAgent tAgent) {
        base.PossessedBy(Control, tAgent);
        ReasearchComp = Control.ReasearchComp;
    }
    public override void UnPossessed() {
        base.UnPossessed();
        ReasearchComp = null;
    }
    public void SetLeader(bool isTrue) {
        TeamFlags.color = this.AvatarColor;
        TeamFlags.enabled = isTrue;
    }
    public override void FixedUpdate() {
        base.FixedUpdate();

        if(IsAlive && enableMoveTPAnim) {
            doUpdateTPAnim();
        }
    }

    protected void doUpdateTPAnim() {
        // Acts only when the moving state changes, restarting the tween when movement begins.
        if(this.prevIsMoving != this.IsMoving) {
            this.prevIsMoving = this.IsMoving;
            this.MoveTP_Anim.enabled = this.IsMoving;
            if(this.IsMoving) {
                this.MoveTP_Anim.ResetToBeginning();
            }
        }
    }

    public override float CalcAdditionalDamage(float baseDamage) {
        float addDamage = 0f;
        if(0f < baseDamage && null != this.ReasearchComp) {
            addDamage = this.ReasearchComp.SoldierAttackUP * damageUpFactor;
        }
        return addDamage;
    }
    public override float CalcReductionDamage(float baseDamage) {
        float dmgReduction = 0f;
        if(0f < baseDamage) {
            // Shield absorbs first: shield 3 against damage 5 leaves shield 0 and reduces by 3;
            // shield 5 against 2 leaves 3 and reduces by 2.
            if(0f < this.currentShield) {
                float leftover = currentShield - baseDamage;
                if(0f <= leftover) {
                    this.currentShield = leftover;
                    dmgReduction = baseDamage;
                }
                else {
                    this.currentShield = 0f;
                    dmgReduction = baseDamage + leftover;
                }
            }
            else if(0 < this.CurrentArmor) {
                dmgReduction = (int)(this.CurrentArmor * this.armorUpFactor);
            }
        }
        return dmgReduction;
    }

    protected override void doDying(GameObject dmgCauser, Vector3 hitLoc, Vector3 hitMomentum) {
        base.doDying(dmgCauser, hitLoc, hitMomentum);
        if(null != DeathSound) {
            AudioSource.PlayClipAtPoint(DeathSound, this.Location, 1f);
        }
    }

    protected override void notifyTakeDamage(GameObject dmgCauser, int dmgAmount, Vector3 hitLoc, Vector3 hitMomentum) {
        base.notifyTakeDamage(dmgCauser, dmgAmount, hitLoc, hitMomentum);
        if(null != dmgCauser) {
            ASoldier aSld = dmgCauser.GetComponent<ASoldier>();
            if(null != aSld) {
                // The first soldier to hit records its team and makes the unit capturable; a hit
                // from any other team turns that off until Respawn clears dmgTeamID.
                if(-1 == dmgTeamID) {
                    dmgTeamID = aSld.TeamID;
                    this.CanCaptive = true;
                }
                else if(dmgTeamID != aSld.TeamID) {
                    this.CanCaptive = false;
                }
            }
        }
    }
}
