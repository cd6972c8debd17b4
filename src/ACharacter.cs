/// <summary>
/// Character Script
/// </summary>

using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Character Avatar Script
/// </summary>
public class ACharacter : ATargetable
{
    // 朝向轴
    [SerializeField]
    protected bool bShouldRotate;
    // 武器挂点
    public Transform Socket_Weapon;

    public ACharacter()
        : base()
    {

    }

    /// <summary>
    /// Character属性
    /// </summary>
    [HideInInspector]
    public BaseMoveComponent MovementComponent
    {
        get;
        protected set;
    }

    /// <summary>
    /// Character刚体
    /// </summary>
    public Rigidbody RigidbodyComponent
    {
        get;
        protected set;
    }

    /// <summary>
    /// 正在移动
    /// </summary>
    public bool IsMoving
    {
        // Any positive value from SizeSquared2D of the movement velocity counts as moving.
        // MovementComponent is looked up in Awake, so this must not be read before Awake has run.
        get { return 0 < MovementComponent.Velocity.SizeSquared2D() ? true : false; }
    }

    /// <summary>
    /// The Avatar identifier.
    /// </summary>
    public int AvatarID{ get; set; }

    /// <summary>
    /// The avatar color.
    /// </summary>
    public Color AvatarColor { get; set; }

    /// <summary>
    /// Add weapon delegate
    /// </summary>
    public delegate void ENotify_WeaponUpdate(ACharacter thisPawn, Weapon thisWeapon);
    /// <summary>
    /// Raised from AddWeapon once the weapon is in AllEquipWeapon and possessed;
    /// OnNotify_RemoveWeapon is raised from RemoveWeapon after the weapon has left the list.
    /// </summary>
    public event ENotify_WeaponUpdate OnNotify_AddWeapon;

    /// <summary>
    /// Remove weapon delegate
    /// </summary>
    public event ENotify_WeaponUpdate OnNotify_RemoveWeapon;

    /// <summary>
    /// Weapon changed delegate
    /// </summary>
    public delegate void ENotify_WeaponChanged(ACharacter thisPawn, Weapon oldWeapon, Weapon newWeapon);
    /// <summary>
    /// Raised only from changeWeapon after CurrWeapon has been replaced; oldWeapon is null when
    /// nothing was held before.
    /// </summary>
    public event ENotify_WeaponChanged OnNotify_ChangedWeapon;

    /// <summary>
    /// 当前持久武器
    /// </summary>
    public List<Weapon>        AllEquipWeapon { get; protected set; }
    /// <summary>
    /// A switch takes two steps: PendingWeapon holds the requested weapon until changeWeapon
    /// activates it, moves it into CurrWeapon and clears PendingWeapon.
    /// </summary>
    public Weapon		        CurrWeapon { get; protected set; }
    public Weapon		        PendingWeapon{ get; protected set; }

    public override void Awake()
    {
        base.Awake();

        // Both components are used later without null checks, so the GameObject needs a
        // BaseMoveComponent and a Rigidbody.
        MovementComponent = GetComponent<BaseMoveComponent>();
        RigidbodyComponent = GetComponent<Rigidbody>();
        AllEquipWeapon = new List<Weapon>();
        bCanBeDamaged = true;
        AvatarID = -1;
        AvatarColor = Color.white;
    }  

    public virtual void FixedUpdate()
    {
        // Applies any pending switch on every physics step, so a switch requested without
        // isImmediately, or one left waiting behind a putdown, completes on the next step.
        changeWeapon();
    }

    /// <summary>
    /// 复活
    /// </summary>
    public override void Respawn()
    {
        base.Respawn();

        // Only the references are cleared; the list itself was emptied by DestroyWeapons during
        // doDying.
        CurrWeapon = null;
        PendingWeapon = null;

        // Undoes the kinematic flag set in doDying so physics moves the body again.
        if (RigidbodyComponent.isKinematic)
        {
            RigidbodyComponent.isKinematic = false;
        }
    }

    /// <summary>
    /// 查找于自身相对Relative距离Dist的移动目标
    /// </summary>
	public virtual void MoveToRelative(ATargetable aTar, float aDist)
	{
		// With the target at (10,0,0), self at the origin and aDist 3, the direction normalizes to
		// (1,0,0) and the destination is (7,0,0), which is aDist short of the target on the line
		// toward it.
		Vector3 desireDir = aTar.Location - Location;
		MoveToDestination(aTar.Location - desireDir.normalized * aDist);
	}

    /// <summary>
    /// 移动到目标点
    /// </summary>
    public void MoveToDestination(Vector3 inDest)
    {
        // Dead characters ignore movement requests. Turning is still subject to bShouldRotate
        // inside RotateTowards.
        if (IsAlive)
        {
            MovementComponent.RequestDirectMove(inDest, false);
            RotateTowards((inDest - Location).normalized);
        }
    }

    /// <summary>
    /// Moves to movement event.
    /// </summary>
    /// <param name="inDir">In dir.</param>
    public virtual void MoveTowards(Vector3 inDir)
    {
        if (IsAlive)
        {
            MovementComponent.MoveTowards(inDir);
        }
    }

    /// <summary>
    /// 转身
    /// </summary>
    public virtual void RotateTowards(Vector3 inDir)
    {
        if (IsAlive && bShouldRotate)
        {
            MovementComponent.RotateTowards(inDir);
        }
    }

    /// <summary>
    /// 停止移动
    /// </summary>
    public virtual void StopMovement()
    {
		// Both the steering input and any direct move request are cancelled.
		MovementComponent.StopMovement();
        MovementComponent.StopDirectMove();
    }

    /// <summary>
    /// 角色死亡调用
    /// </summary>
    protected override void doDying(GameObject dmgCauser, Vector3 hitLoc, Vector3 hitMomentum)
    {
        base.doDying(dmgCauser, hitLoc, hitMomentum);
		// Died has already cleared IsAlive. StopFire ignores IsAlive, so the weapon stops firing
		// before DestroyWeapons puts it down and removes it.
		StopMovement();
		StopFire();
        DestroyWeapons();
        // Making the body kinematic keeps physics from moving the corpse until Respawn clears the
        // flag.
        if (!RigidbodyComponent.isKinematic)
        {
            RigidbodyComponent.isKinematic = true;
        }
    }

    /// <summary>
    /// Gets the number of weapons.
    /// </summary>
    public int WeaponNums
    {
        get { return AllEquipWeapon.Count; }
    }

    /// <summary>
    /// Check the weapon
    /// </summary>
    public Weapon FindWeaponType(string WeaponClass)
    {
        for(int i = 0, count = AllEquipWeapon.Count; i<count; i++)
        {
            // The comparison ignores case. AddWeapon refuses a second weapon of the same class, so
            // the first match is the only one.
            if (0 == string.Compare(AllEquipWeapon[i].WeaponClass, WeaponClass, true))
            {
                return AllEquipWeapon[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 设置当前武器
    /// </summary>
    public void SetCurrentWeapon(Weapon desiredWeapon)
    {
        // When a different weapon is held, it is only put down here and the swap waits for
        // changeWeapon. When nothing is held, or the same weapon is requested, the swap is applied
        // at once.
        PendingWeapon = desiredWeapon;
        if (null != CurrWeapon && CurrWeapon != desiredWeapon)
        {
            putdownWeapon(CurrWeapon);
        }
        else
        {
            changeWeapon();
        }
    }

    /// <summary>
    /// 切换武器
    /// </summary>
    public void SwitchWeapon(Weapon bestWeapon, bool isImmediately = true)
    {
        // Requesting the weapon already held does nothing. isImmediately completes the swap now
        // instead of on the next FixedUpdate.
        if (CurrWeapon != bestWeapon)
        {
            SetCurrentWeapon(bestWeapon);
            if (isImmediately)
            {
                changeWeapon();
            }
        }
    }

    /// <summary>
    /// 切换成下一个武器
    /// </summary>
    public void SwitchNextWeapon(bool isImmediately = true)
    {
        if (0 < AllEquipWeapon.Count)
        {
            // Cycling starts from a pending weapon when there is one, so repeated calls keep
            // advancing before a swap lands.
            Weapon selectWeapon = CurrWeapon;
            if (null != PendingWeapon)
            {
                selectWeapon = PendingWeapon;
            }

            Weapon bestWeapon = null;
            bool bMatched = false;
            // Picks the entry after selectWeapon, or the first entry when nothing is held. For
            // [A,B,C] with A held this picks B; with C held the loop ends with no pick and the
            // fallback below wraps to A.
            foreach (var v in AllEquipWeapon)
            {
                if (bMatched || null == selectWeapon)
                {
                    bestWeapon = v;
                    break;
                }
                else if(v == selectWeapon)
                {
                    bMatched = true;
                }
            }
            if (null == bestWeapon)
            {
                bestWeapon = AllEquipWeapon[0];
            }
            // 切换
            SwitchWeapon(bestWeapon, isImmediately);
            
            if (isImmediately)
            {
                changeWeapon();
                // An immediate switch also starts firing the newly held weapon, but only while
                // alive.
                StartFire();
            }
        }
    }

    /// <summary>
    /// 收起
    /// </summary>
    protected void putdownWeapon(Weapon putWeapon)
    {
        if (null != putWeapon)
        {
            putWeapon.TryPutdown();
        }
    }

    /// <summary>
    /// 拿起
    /// </summary>
    protected void activeWeapon(Weapon actWeapon)
    {
        if (null != actWeapon)
        {
            actWeapon.Activate();
        }
    }

    /// <summary>
    /// 应用待切换的武器
    /// </summary>
    protected void changeWeapon()
    {
        // The old weapon is not put down here; SetCurrentWeapon has already done that when the
        // request was made.
        if (null != PendingWeapon)
        {
            Weapon oldWeapon = CurrWeapon;
            activeWeapon(PendingWeapon);
            CurrWeapon = PendingWeapon;
            PendingWeapon = null;
            if (OnNotify_ChangedWeapon != null)
            {
                OnNotify_ChangedWeapon(this, oldWeapon, CurrWeapon);
            }
        }
    }

    /// <summary>
    /// 拥有的武器
    /// </summary>
    public bool HasWeapon(Weapon thisWeapon)
    {
        if ((null != thisWeapon) && (0 > AllEquipWeapon.IndexOf(thisWeapon)))
        {
            return (null != FindWeaponType(thisWeapon.WeaponClass));
        }
        return false;
    }

    /// <summary>
    /// 添加武器
    /// </summary>
    public bool AddWeapon(Weapon thisWeapon)
    {
        // Returns false for null, for an instance already listed, or for a weapon whose
        // WeaponClass matches one already owned, ignoring case.
        if ((null != thisWeapon) && (0 > AllEquipWeapon.IndexOf(thisWeapon)))
        {
            Weapon weaponClass = FindWeaponType(thisWeapon.WeaponClass);
            if (null == weaponClass)
            {
                AllEquipWeapon.Add(thisWeapon);
                thisWeapon.PossessedBy(this);
                if (OnNotify_AddWeapon != null)
                {
                    OnNotify_AddWeapon(this, thisWeapon);
                }
                
                // 如果没有，则装备
                if (null == CurrWeapon)
                {
                    SetCurrentWeapon(thisWeapon);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 移除武器
    /// </summary>
    public void RemoveWeapon(Weapon thisWeapon)
    {
        if (0 <= AllEquipWeapon.IndexOf(thisWeapon))
        {
            // Switching away first means CurrWeapon never points at a weapon that has left the
            // list; if it is the only weapon nothing is held afterwards.
            if (thisWeapon == CurrWeapon)
            {
                // 切换
                SwitchNextWeapon(false);
                // 切换
                changeWeapon();
            }
            // Removal comes after the switch so that SwitchNextWeapon can still find this weapon's
            // place in the list.
            AllEquipWeapon.Remove(thisWeapon);
            // Still current only when it was the sole weapon. With [A] and A held, the cycle wraps
            // back to A, SwitchWeapon sees no change, and A is put down and cleared here.
            if (thisWeapon == CurrWeapon)
            {
                putdownWeapon(thisWeapon);
                CurrWeapon = null;
            }

            // Listeners are told after the list removal and before UnPossessed is called.
            if (OnNotify_RemoveWeapon != null)
            {
                OnNotify_RemoveWeapon(this, thisWeapon);
            }
            thisWeapon.UnPossessed();
        }
    }

    /// <summary>
    /// 销毁所有武器
    /// </summary>
    public void DestroyWeapons()
    {
        // Clearing CurrWeapon first keeps RemoveWeapon from switching to other weapons that are
        // about to be destroyed.
        if (null != CurrWeapon)
        {
            putdownWeapon(CurrWeapon);
            CurrWeapon = null;
        }
        // Each pass shrinks the list by one, either through RemoveWeapon or by dropping a null
        // entry, so the loop ends.
        while (0 < AllEquipWeapon.Count)
        {
            Weapon thisWeapon = AllEquipWeapon[0];
            if (null != thisWeapon)
            {
                RemoveWeapon(thisWeapon);
                // Each weapon is reset and handed to the FactoryWeapons singleton for destruction.
                thisWeapon.ResetComponent();
                MonoSingleton<FactoryWeapons>.Instance.DestroyWeapon(thisWeapon);
            }
            else
            {
                AllEquipWeapon.RemoveAt(0);
            }
        }
        AllEquipWeapon.Clear();
        CurrWeapon = null;
        PendingWeapon = null;
    }

    /// <summary>
    /// Character判断角色是否正在开火
    /// </summary>
    public bool IsFiring
    {
        get
        {
            // A dead or unarmed character always reports false.
            if(!IsAlive || null == CurrWeapon)
            {
                return false;
            }
            return CurrWeapon.IsFiring;
        }
    }

    /// <summary>
    /// Character判断角色是否正在装弹中
    /// </summary>
    public bool IsReloading
    {
        get
        {
            if (!IsAlive || null == CurrWeapon)
            {
                return false;
            }
            return CurrWeapon.IsReloading;
        }
    }

    /// <summary>
    /// Character启动攻击
    /// </summary>
    public virtual void StartFire()
    {
        // Firing starts only while alive. StopFire has no IsAlive check so that doDying can still
        // call it.
        if (IsAlive && null != CurrWeapon)
        {
            CurrWeapon.StartFire();
        }
    }

    /// <summary>
    /// Character停止开火
    /// </summary>
    public virtual void StopFire()
    {
        if (null != CurrWeapon)
        {
            CurrWeapon.StopFire();
        }
    }

    /// <summary>
    /// Character切换攻击方向
    /// </summary>
    /// <param name="AimingDir">AimingDir</param>
	public virtual void SetWeaponAiming(Vector3 AimingDir)
    {
        // rotate towards will be handled from locomotion
        RotateTowards(AimingDir);
    }

    /// <summary>
    /// Character准备目标点
    /// </summary>
    /// <param name="AimingPos">AimingPosWorld</param>
    public void AdjustWeaponAiming(Vector3 AimingPos)
    {
        Weapon currWeap = CurrWeapon;
        if (null == currWeap)
            return;

        // A zero AimingPos, measured with SizeSquared2D, is treated as no aim point.
        if (0f < AimingPos.SizeSquared2D())
        {
            Vector3 AimingDir = AimingPos - Location;
            // The height difference is dropped so turning stays horizontal. Self at (1,2,1) aiming
            // at (4,0,5) gives the direction (3,0,4).
            AimingDir.y = 0;
            SetWeaponAiming(AimingDir);
        }
    }
}
