using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Controllable unit. An AIController possesses it and a TacticalAgent holds its attack and move
/// goals; it picks, chases and shoots targets from FixedUpdate.
/// </summary>
public class AAgent : ACharacter
{
	#region __NESTED__CLASS__
	[Serializable]
	public class AvatarSkin
	{
		public SpriteRenderer Body;
		public TweenColor Twc;
	} // End of AvatarSkin...
	#endregion
	
    #region __SERIALIZE__
	[SerializeField]
    protected HUDHealthBar healthBar = null;

    [SerializeField]
    protected GameObject WeaponDefault = null;

    [SerializeField]
    protected bool bShouldDisappear = false;

    [SerializeField]
    protected AvatarSkin AvatarSkins = null;
	#endregion
	
    #region __NON_SERIALIZE__
    protected TacticalAgent tacticalAgent = null;

    public List<AAgent> AllNoticeds = null;

    [SerializeField]
    protected int dropExprs = 1;

    [SerializeField]
    protected bool EnableHoldTarget = true;

    [SerializeField]
    protected bool EnableAiming = true;

    [SerializeField]
    protected bool EnableChase = true;
	#endregion
	
    #region __PROPERTIES__
    public AIController Controller { get; protected set; }
    public int DropExprs { get { return dropExprs; } }

    public bool CanCaptive { get; protected set; }

    public bool NeedDisappear { get; set; }
    public bool IsHero { get; set; }
    #endregion
	
    #region __MONOBEHAVIOUR__
    /// <summary>
    /// This function is called on respawned. (Oveeride)
    /// </summary>
    public override void Respawn()
    {
        base.Respawn();

        doAimUnlock();
        CanCaptive = false;
        // The disappear flag is restored from the serialized default on every respawn, undoing any
        // runtime change made through the setter.
        NeedDisappear = (bShouldDisappear) ? true : false;

        // The list is reused across respawns to avoid a new allocation per spawn.
        if (null == AllNoticeds)
        {
            AllNoticeds = new List<AAgent>();
        }
        else
        {
            AllNoticeds.Clear();
        }

        if (null != healthBar)
        {
            healthBar.BindTarget(this);
            healthBar.SetHealth(Health);
        }
    }

    /// <summary>
    /// This function is called every fixed framerate frame, if the MonoBehaviour is enabled.
    /// </summary>
    public override void FixedUpdate()
    {
        base.FixedUpdate();

        // B.Behavior
        if (IsAlive)
        {
            doTakeAimAndShoot(); // 攻撃と姿勢制御
        }
    }
    #endregion

    #region __PUBLICS__
    /// <summary>
    /// This must be paired with UnPossessed before being possessed again; otherwise the delegates
    /// stay subscribed to the old controller and fire twice.
    /// </summary>
    public virtual void PossessedBy(AIController Control, TacticalAgent tAgent)
    {
        Controller = Control;
        tacticalAgent = tAgent;

        TeamID = Control.TeamID;
        ChangeColor(Control.TeamColor);
        // The tactical agent copies team ID and rating from this agent, so TeamID must be assigned
        // before this block.
        if (null != tacticalAgent)
        {                       // Overide TeamID and TeamRating.
            tacticalAgent.TeamID = TeamID; // Assign....
            tacticalAgent.TeamRating = TeamRating;
        }

        // Register Delegation from its AIController.
        OnNotify_TargetDied += Controller.NotifyAgentDied;
        OnNotify_TakeDamage += Controller.NotifyAgentTakeDamage;
    }

    public virtual void UnPossessed()
    {
        // Clear Register Delegation.
        OnNotify_TakeDamage -= Controller.NotifyAgentTakeDamage;
        OnNotify_TargetDied -= Controller.NotifyAgentDied;

        // Clear assignment...
        Controller = null;
        tacticalAgent = null;
        TeamID = -1;
        ChangeColor(Color.white);
    }

    /// <summary>
    /// Spawns the default weapon and give it to agent.
    /// </summary>
    public void SpawnDefaultWeapon()
    {
        // Deployed configured Weapon
        if (null != WeaponDefault)
        {
            int wpId = MonoSingleton<FactoryWeapons>.Instance.GetWeaponID(
                WeaponDefault);
            if (wpId != -1) // If specific...
            {
                Weapon newWp = MonoSingleton<FactoryWeapons>.
                    Instance.GiveOrSpawnWeapon(this, wpId);
            }
        } // __Deployed.
    } // End of SpawnDefaultWeapon()

    /// <summary>
    /// Changes the color of agent avatar.
    /// </summary>
    public void ChangeColor(Color cr)
    {
        // Skips the write when the color is unchanged, so the same team color is not pushed to the
        // renderer every time.
        if(!AvatarColor.Equals(cr))
        {
            AvatarColor = cr;

            // Change colors its avatars.
            AvatarSkins.Body.color = cr;
        }
    } // End of ChangeColor()
    #endregion

    #region __NOTIFIES__(Overrides)
    /// <summary>
    /// 指定したアチューが近くで射撃された場合投げられます。<br/>
    /// Called by script when Pawn is hit.
    /// </summary>
    /// <param name="dmgCauser">Damaging source.</param>
    /// <param name="dmgAmount">Amount of damage.</param>
    /// <param name="hitLoc">Hit location.</param>
    /// <param name="hitMomentum">Hit momentum.</param>
    protected override void notifyTakeDamage(GameObject dmgCauser,
        int dmgAmount, Vector3 hitLoc, Vector3 hitMomentum)
    {
        base.notifyTakeDamage(dmgCauser, dmgAmount, hitLoc, hitMomentum);
        // A flash already running is not restarted, so rapid hits do not overlap tweens or capture
        // the flash color as the base color.
        if (!AvatarSkins.Twc.enabled)
        {
            // The color is captured before the flash so the end callback can restore it, e.g. the
            // team color after a white flash.
            Color currColor = (null != AvatarSkins.Body) ? 
                AvatarSkins.Body.color : Color.white;
            StartCoroutine(
                doDelayAction(0.2f,
                    delegate()
                    {
                        AvatarSkins.Twc.enabled = true;
                        AvatarSkins.Twc.ResetToBeginning();
                        AvatarSkins.Twc.from = currColor;
                        AvatarSkins.Twc.to = Color.white;
                    },
                    delegate()
                    {
                        AvatarSkins.Twc.value = currColor;
                        AvatarSkins.Twc.enabled = false;
                    }
                )
            );
        }
    } // End of notityTakeDamage()

    /// <summary>
	/// Pawnが殺された際に呼ばれる、死亡演習を行う<br/>
	/// Called by script when Pawn was killed.
	/// </summary>
	/// <param name="dmgCauser"></param>
    /// <param name="hitLoc">Hit location.</param>
    /// <param name="hitMomentum">Hit momentum.</param>
    protected override void doDying(GameObject dmgCauser,
        Vector3 hitLoc, Vector3 hitMomentum)
    {
        base.doDying(dmgCauser, hitLoc, hitMomentum);

        // stop TweenColor...
        AvatarSkins.Twc.enabled = false;
        // Firing is stopped on death, since doTakeAimAndShoot only runs while alive.
        doAimUnlock();

        if (null != healthBar)
        {
            healthBar.BindTarget(null);
        }
    }
    #endregion

    #region __MOVE__
    protected void doClearAttackGoal()
    {
        tacticalAgent.AttackTarget = null;
        StopFire();
    }

    /// <summary>
    /// index is passed to the team group so it can assign a target to this member. With
    /// EnableHoldTarget set, a held target is kept until it dies or leaves range.
    /// </summary>
    protected virtual void doCheckAttackGoal(int index, bool isCtrlAMode)
    {
        // If I have weapon, then judge attack logic.
        if (null != CurrWeapon)
        {
            // Assign attack goal...
            // If No attack goal or not keep hold target...
            if (!EnableHoldTarget || 
                !tacticalAgent.HasAttackGoal)
                Controller.TeamGroup.FindAttackTarget(index);
        }

        // if I has attack goal, then walk to it while attack it.
        if (tacticalAgent.HasAttackGoal)  //攻撃目標があるなら
        {
            ATargetable curTarget = tacticalAgent.AttackTarget;
            // Check AttackGoal is dierd.
            if (null == curTarget || !curTarget.IsAlive)
            {
                doClearAttackGoal();
                return;
            }

            // Target is outside the firing band, which is 40% of FireRange when chasing is
            // enabled.
            if (!CheckWeaponAimTarget(curTarget, false))
            {
                // Not using chase system, then cancel attack goal.
                if(!EnableChase)
                {
                    doClearAttackGoal();
                    return;
                }

                // Between the firing band (0.4x FireRange) and 2x FireRange the unit closes in to
                // a random 30-50% of FireRange from the target, e.g. 3-5 units for range 10;
                // beyond 2x it drops the target.
                Vector3 posOffset = (curTarget.Location - Location);
                float limitRange = CurrWeapon.FireRange * 2.0f;
                float distance = posOffset.Size2D();

                if (CurrWeapon.FireRange * 0.4f <= distance && distance <= limitRange)
                {
					// If Target is out the weapon range, then find 
                    // relative position within the weapon range, 
                    // walk to them.
                    float mR = CurrWeapon.FireRange * 0.3f;
                    float nX = CurrWeapon.FireRange * 0.5f;
                    float rdDist = UnityEngine.Random.Range(mR, nX);

                    /* Let's Move To */
                    MoveToRelative(curTarget, rdDist);
                    // The goal is cleared after the chase move is issued, so the target is chosen
                    // again once the unit is closer.
                    doClearAttackGoal();
                }
                else if(distance > limitRange)
                {
                    doClearAttackGoal();
                }
            }
            else if (isCtrlAMode)
            {
                // When in Ctrl+A mode cancel movement.
                StopMovement();
                StopFire();
            }
        } // End of if(tacticalAgent.HasAttackGoal)
    }

    protected virtual void doCheckMoveGoal(bool isCtrlAMode)
    {
        // if agent has obtained in the AI attack target, the don't call movement.
        if (!tacticalAgent.HasAttackGoal || !isCtrlAMode)
        {
            if (tacticalAgent.HasMoveGoal) //目的地があるなら
            {
                if (!tacticalAgent.HasArrived())
                {
                    MoveToDestination(tacticalAgent.TargetPos);
                }
                else
                {
                    tacticalAgent.ClearDestination();
                }
            }
        }
    }

    /// <summary>
    /// Attack is checked before move, so a goal cleared or a chase issued this tick is seen by the
    /// movement step.
    /// </summary>
    public void CheckTargetAndGoal(int index, bool isCtrlAMode)
    {
        doCheckAttackGoal(index, isCtrlAMode);
        doCheckMoveGoal(isCtrlAMode);
    }
    #endregion

    #region __AIMING__
    protected virtual void doTakeAimAndShoot()
    {
        ATargetable shootTar = tacticalAgent.AttackTarget;
        // Only HasAttackGoal guards the target; shootTar must be non-null whenever it is true, or
        // IsAlive throws.
        if (tacticalAgent.HasAttackGoal && shootTar.IsAlive)
        {
            if (CheckWeaponAimTarget(shootTar, false))
            {
                // 武器の目標狙い　～　射撃
                doAimShoot(shootTar);
            }
        }
        else
        {
            StopFire();
        }
    }

    protected virtual void doAimShoot(ATargetable shootTar)
    {
        // If you have attached weapon, then take to aim and shoot.
        if (null != CurrWeapon)
        {
            Vector3 aimTarg = shootTar.Location;
            if(EnableAiming)
                AdjustWeaponAiming(aimTarg);

            // Try to fire.
            StartFire();
        }
    } // End of doAimShoot()

    protected virtual void doAimUnlock()
    {
        if (IsFiring)
        {
            StopFire();
        }
    }
    #endregion

    #region __CHECKTARGET_RESULTS__
    /// <summary>
    /// Check Weapon Aim Target
    /// </summary>
    /// <param name="Other"></param>
    /// <param name="isTestCollider"></param>
    /// <returns></returns>
    public bool CheckWeaponAimTarget(ATargetable Other, bool isTestCollider)
    {
        Vector3 posOffset = Other.Location - Location;
        bool ifValid = false;

        // Chasing units only fire within 40% of FireRange, e.g. 4 units for range 10, which
        // matches how close the chase step brings them. Without chasing they use the full range.
        float rangeDist = (EnableChase) ?
            CurrWeapon.FireRange * 0.4f : CurrWeapon.FireRange;

        // Other is dereferenced above before this null check, so a null target already throws
        // there; CurrWeapon must also be non-null.
        if (posOffset.Size2D() < rangeDist &&     // Distance
            this != Other && null != Other &&     // Null check.
            Other.IsAlive)                        // Alive check.
        {
            ifValid = true;
            if (isTestCollider)
            {
                float radius;
                float height;
                GetCollisionCylinder(out radius, out height);

                ifValid = CanWalkBetween(
                        Location, Other.Location, radius, false);
            }
        }
        return ifValid;
    }

    /// <summary>
    /// Check Line of Sight target.
    /// </summary>
    /// <param name="Other"></param>
    /// <param name="isTestCollider"></param>
    /// <returns></returns>
    public bool CheckLOSAimTarget(ATargetable Other, bool isTestCollider)
    {
        Vector3 posOffset = Other.Location - Location;
        bool ifValid = false;

        // Same as CheckWeaponAimTarget but with no distance limit; posOffset is not used.
        if (this != Other && null != Other && Other.IsAlive)
        {
            ifValid = true;
            if (isTestCollider)
            {
                float radius;
                float height;
                GetCollisionCylinder(out radius, out height);

                ifValid = CanWalkBetween(
                        Location, Other.Location, radius, false);
            }
        }
        return ifValid;
    }

    /// <summary>
    /// Checks if the path is obstructed,
    /// included an obstacle that has IsTile is true.
    /// </summary>
    /// <returns><c>true</c>, if walk to was caned,
    /// <c>false</c> otherwise.</returns>
    /// <param name="pos">Position.</param>
    /// <param name="radius">Radius.</param>
    /// <param name="isAllObs">If set to <c>true</c> is all obs.</param>
    public bool CanWalkTo(Vector3 pos, float radius, bool isAllObs)
    {
        return CanWalkBetween(Location, pos, radius, isAllObs);
    } // End of CanWalkTo()...

    /// <summary>
    /// Checks if the path between a two point is obstructed,
    /// included an obstacle that has IsTile is true.
    /// </summary>
    /// <returns><c>true</c>, if walk between was caned,
    /// <c>false</c> otherwise.</returns>
    /// <param name="from">From.</param>
    /// <param name="to">To.</param>
    /// <param name="radius">Radius.</param>
    /// <param name="isAllObs">If set to <c>true</c> is all obs.</param>
    public bool CanWalkBetween(Vector3 from, Vector3 to, float radius, bool isAllObs)
    {
        return !MovementComponent.IsPathObstructed(from, to, radius, isAllObs);
    }

    #endregion
}
