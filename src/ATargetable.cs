using UnityEngine;

/// <summary>
/// Targetable for player or monster.
/// </summary>
public class ATargetable : Targetable
{
    /// <summary>
    /// Notifies the target died.
    /// </summary>
    public delegate void ENotify_TargetEvent(ATargetable thisTarget, ATargetable thisInstigator);
    public ENotify_TargetEvent OnNotify_TargetDied;

    /// <summary>
    /// Notifies the target damage.
    /// </summary>
    public delegate void ENotify_TargetDamage(ATargetable thisTarget, ATargetable thisDamager, int dmgAmount, Vector3 hitLoc, Vector3 hitMomentum);
    public ENotify_TargetDamage OnNotify_TakeDamage;

    /// <summary>
    /// 血量更新
    /// </summary>
    public delegate void ENotify_Update(int currHealth);
    public event ENotify_Update OnNotify_HealthUpdate;

    /// <summary>
    /// 血量改变
    /// </summary>
    public delegate void ENotify_Changed(int oldHealth, int currHealth);
    public event ENotify_Changed OnNotify_HealthChanged;

    /// <summary>
    /// 碰撞盒
    /// </summary>
    protected Collider      CollisionComponent;
    protected AudioSource   AudioSourceComponent;

    /// <summary>
    /// 群体规则
    /// </summary>
    /// <remarks>
    /// Groups collaboration or confrontation use
    /// </remarks> 
    public int TeamRating;

    /// <summary>
    /// 最大血量
    /// </summary>
    [SerializeField]
    protected int baseMaxHealth = 100;
    protected int currHealth = 100;

    /// <summary>
    /// Build up
    /// </summary>
    public ATargetable()
        :base()
    {
    }

    /// <summary>
    /// 是否生机
    /// </summary>
    public bool IsAlive { get; set;}

    /// <summary>
    /// 无敌状态
    /// </summary>
    public bool IsInvincible { get; set;}

    /// <summary>
    /// 小队ID
    /// </summary>
    /// <remarks>
    /// Battle group ID for member Controllers team.
    /// </remarks>
    public int TeamID{ get; set; }

    /// <summary>
    /// 伤害来源
    /// </summary>
    /// <remarks>
    /// last person to damaged
    /// </remarks>
    public ATargetable LastDamager{get; set;}

    /// <summary>
    /// 击杀来源
    /// </summary>
    /// <remarks>
    /// last person to kill
    /// </remarks>
    public ATargetable LastKiller{get; set;}

    /// <summary>
    /// 最大血量获得
    /// </summary>
    public int MaxHealth
    { 
        get { return getMaxHealth(); } 
    }

    /// <summary>
    /// 血量获得或更新
    /// </summary>
    public int Health
    {
        get { return currHealth; }
        set 
        {
            // Health is clamped to [0, MaxHealth]; e.g. 90 + 30 with max 100 gives 100.
            currHealth = Mathf.Min(MaxHealth, value);
            currHealth = Mathf.Max(currHealth, 0);
            
            if (OnNotify_HealthUpdate != null)
            {
                OnNotify_HealthUpdate(currHealth);
            }
        }
    }

    /// <summary>
    /// Awaking when an enabled instance will be active in the scene
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // group components
        AudioSourceComponent = GetComponent<AudioSource>();
        CollisionComponent = GetComponent<Collider>();

        TeamID = -1;
        // current stat
        IsAlive = true;
        IsInvincible = false;
    }

    /// <summary>
    /// Respawn this instance.
    /// </summary>
    public override void Respawn()
    {
        // current stat
        IsAlive = true;
        IsInvincible = false;
        // Written to the field directly, so respawn raises no health-update event.
        currHealth = MaxHealth;

        if (null != CollisionComponent)
        {
	        CollisionComponent.enabled = true;
        }
    }

    /// <summary>
    /// Play the audio clip with volumeScale
    /// </summary>
    /// <remarks>
    /// Play the audio clip with volume from AudioSource component attached with controller.
    /// </remarks>
    /// <param name="clip">AudioClip.</param>
    /// <param name="volumeScale">Volume scale.</param>
    public void PlayAudio(AudioClip clip, float volumeScale)
    {
        if (null != AudioSourceComponent)
        {
            AudioSourceComponent.PlayOneShot(clip, volumeScale);
        }
        else
        {
            AudioSource.PlayClipAtPoint(clip, Location, volumeScale);
        }
    }

    /// <summary>
    /// Gets the collision center.
    /// </summary>
    /// <returns>The collision center.</returns>
    public Vector3 GetCollisionCenter()
    {
        return (null != CollisionComponent) ? CollisionComponent.bounds.center : Location;
    }

    /// <summary>
    /// Gets the collision extents.
    /// </summary>
    /// <returns>The collision extents.</returns>
    public Vector3 GetCollisionExtents()
    {
        return (null != CollisionComponent) ? CollisionComponent.bounds.extents : Vector3.zero;
    }

    /// <summary>
    /// Gets the collision radius half height.
    /// </summary>
    /// <param name="CollisionRadius">Collision radius.</param>
    /// <param name="CollisionHalfHeight">Collision half height.</param>
    public void GetCollisionCylinder(out float CollisionRadius, out float CollisionHalfHeight)
    {
        Vector3 extents = GetCollisionExtents();
        CollisionRadius = extents.x;
        CollisionHalfHeight = extents.y;
    }

    /// <summary>
    /// 两个组队检测
    /// </summary>
    /// <returns><c>true</c>, if same team was the same, <c>false</c> otherwise.</returns>
    /// <param name="InCtl">In controller.</param>
    public bool IsSameTeam(ATargetable InCtl)
    {
        // Team ID -1 means no team, and two such members never count as allies.
        return ((-1 != InCtl.TeamID) && InCtl.TeamID == TeamID);
    }

    /// <summary>
    /// Tests when same team with tID.
    /// </summary>
    /// <returns><c>true</c>, if same team with tID was equals, <c>false</c> otherwise.</returns>
    /// <param name="tID">T I.</param>
    public bool IsSameTeam(int tID)
    {
        return ((-1 != tID) && tID == TeamID);
    }

    /// <summary>
    /// 攻击入口
    /// </summary>
    /// <remarks>
    /// Take combat effective.
    /// </remarks>
    public bool ValidTarget(ATargetable InCtl)
    {
        return (null != InCtl && this != InCtl
            && InCtl.IsAlive && !InCtl.IsSameTeam(this));
    }

    /// <summary>
    /// 取得最大生命值
    /// </summary>
    protected virtual int getMaxHealth()
    {
        return baseMaxHealth;
    }

    /// <summary>
    /// 伤害加强
    /// </summary>
    public virtual float CalcAdditionalDamage(float baseDamage)
    {
        return 0;
    }

    /// <summary>
    /// 伤害减弱
    /// </summary>
    public virtual float CalcReductionDamage(float baseDamage)
    {
        return 0;
    }

    /// <summary>
    /// 合算伤害
    /// </summary>
    protected virtual int calcActualDamage(GameObject dmgCauser, int amount, Vector3 hitLoc)
    {
        amount = Mathf.Max(amount, 0);
        // 无敌状态
        if (IsInvincible)
            amount = 0;
        // 计算减伤
        if (0 < amount)
        {
            // Reduction is truncated to int and cannot push the damage below zero.
            amount -= (int)CalcReductionDamage(amount);
            amount = Mathf.Max(0, amount);
        }

        return amount;
    }

    /// <summary>
    /// 受伤事件通知
    /// </summary>
    protected virtual void notifyTakeDamage(GameObject dmgCauser, int dmgAmount, Vector3 hitLoc, Vector3 hitMomentum)
    {
        if (OnNotify_TakeDamage != null)
        {
            ATargetable thisInstigator = null;
            if (null != dmgCauser)
            {        
                thisInstigator = dmgCauser.GetComponent<ATargetable>();
            }
            OnNotify_TakeDamage(this, thisInstigator, dmgAmount, hitLoc, hitMomentum);
        }
    }

    /// <summary>
    /// 改变血量Value
    /// </summary>
    public void ChangeHealth(int value)
    {
        int oldHealth = Health;
        Health += value;
        if (OnNotify_HealthChanged != null)
        {
            OnNotify_HealthChanged(oldHealth, Health);
        }
    }

    /// <summary>
    /// 角色受伤
    /// </summary>
    public virtual void TakeDamage(int dmgAmount, GameObject dmgCauser, Vector3 hitLoc, Vector3 hitMomentum)
    {
        if ((false == IsAlive) || (false == bCanBeDamaged))
            return;

        // 计算实际伤害数值。
        int actualDamage = calcActualDamage(dmgCauser, dmgAmount, hitLoc);

        // 计算角色受到伤害后生命数值
        ChangeHealth(-actualDamage);

        // A zero hit location is replaced by this target's position before it is reported.
        if (hitLoc == Vector3.zero)
        {
            hitLoc = Location;
        }

        // 伤害来源判断
        LastDamager = null;            
        if (null != dmgCauser)
        {
            LastDamager = dmgCauser.GetComponent<ATargetable>();
        }

        // 角色是否死亡。
        if (Health <= 0f)
        {
            // A fatal hit reports death only; the take-damage event is not raised for it.
            Died(dmgCauser, hitLoc, hitMomentum);
        }
        else
        {
            notifyTakeDamage(dmgCauser, actualDamage, hitLoc, hitMomentum);
        }
    }

    /// <summary>
    /// 角色死亡效果
    /// </summary>
    protected virtual void doDying(GameObject dmgCauser, Vector3 hitLoc, Vector3 hitMomentum)
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// 角色死亡
    /// </summary>
	public void Died(GameObject dmgCauser, Vector3 hitLoc, Vector3 hitMomentum)
	{
		// The guard makes death happen once even if several hits arrive.
		if (!IsAlive)
			return;
		IsAlive = false;
		Health = Mathf.Min(0, Health);

        // 击杀来源判断
        LastKiller = null;
        if (null != dmgCauser)
        {
            LastKiller = dmgCauser.GetComponent<ATargetable>();
        }
		
		// 取消碰撞
		if (null != CollisionComponent)
		{
			// Collision is switched off before doDying so dying bodies stop blocking or being hit.
			CollisionComponent.enabled = false;
		}
		doDying(dmgCauser, hitLoc, hitMomentum);
		if (OnNotify_TargetDied != null)
		{
			OnNotify_TargetDied(this, LastKiller);
		}
	}
}
