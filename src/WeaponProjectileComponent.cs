/*
 * Holds tuning for one projectile weapon and stamps it onto each spawned projectile.
 * SpawnProjectile asks the FactoryProjectiles singleton for an instance and, only if it carries a
 * Projectile component, ProcessProjectileFire copies team, color, damage, explosion and fission
 * values onto the Projectile and movement values onto its ProjectileMoveComponent. It then
 * initializes both and passes the instigator's collider to ProcessIgnoreCollisions. Damage goes
 * through getAdditionalHitDamage so the instigator's bonus is included.
 */
using System;
using UnityEngine;

public class WeaponProjectileComponent : WeaponComponent
{
    public GameObject ProjectileClass;	// 发射物体类型

    [Range(1, 50)]
    public float InitialMoveSpeed;		// 发射初速度
    [Range(5, 100)]
    public float MaxMoveSpeed = 30;		// 最大速度

    public float HitDamage;				// 命中伤害
    public float HitRadius;				// 命中半径
    public float HitMomentum; 			// 命中动量 (推力)
    
	[Range(0, 20)]
    public int MaxBounceCount;			// 弹开命中点的最大次数（0:disable）
    public float MaxBoundDistance = 10;	// 两次弹开之间的最大距离

    public bool bShouldStick;			// 是否沾在击中物体上，墙壁或角色
    public bool bShouldBounce;			// 是否弹开击中的物体
    public bool bShouldExplode;			// 击中是否产生爆炸
    public bool bShouldThrough;			// 击中是否贯穿发射物，而不爆炸
    public bool bShouldFission;			// 击中飞行中时，发射物是否一分为二，而不是爆炸
    public bool bShouldTracking;		// 发射物体飞行时是否追踪目标点
    public bool bShouldRubberized;		// 发射爆炸物体飞行时是否具有橡皮弹性（开启最大弹开距离）

    public bool bShouldExplode_NotSelf; // 命中点爆炸是否产生对象自身损害
    public bool bShouldExplode_NotTeamed; // 命中点爆炸是否产生团队对象损害
    public bool bShouldBounceFission; 	// 弹开的同时是否产生一分为二的分裂开发射物

    [Range(1, 10)]
    public int MaxThroughCount = 1;		// 一次弹射最大穿透数量
    public bool bOnlyBounceWorldGeometry = true;	// 弹开命中点是否只与世界物体产生 (切换是否与角色产生弹开碰撞)
    public float ExplosiveFactor = 3;	// 爆炸伤害产生反射系数
    public float ExplosiveMomentum = 2000; // 爆炸命中对象的最大力度 (最大爆炸半径)

    public float FissionAngle = 0.45f;	// 分离时的最大角度弧度
    public int FissionNums;				// 分离时的发射物物体
    public float FissionDistance;		// 分离时的最大距离
    public float ZoomScale;

    /// <summary>
    /// The bonus is computed from the single-hit HitDamage field, not from baseDamage; with no
    /// instigator, baseDamage comes back unchanged.
    /// </summary>
    public float getAdditionalHitDamage(float baseDamage)
    {
        var hitDamage = baseDamage;
        if (null != OwnerWeapon.Instigator)
        {
            hitDamage += OwnerWeapon.Instigator.CalcAdditionalDamage(HitDamage);
        }
        return hitDamage;
    }

    /// <summary>
    /// The bonus is added once, not per hit: HitDamage 10 over 3 hits with a bonus of 2 gives 32.
    /// </summary>
    public float CalcHitDamage(int NumHits)
    {
        return getAdditionalHitDamage(HitDamage * NumHits);
    }

    public float CalcHitMomentum(int NumHits)
    {
        return HitMomentum * NumHits;
    }

    public GameObject SpawnProjectile(Vector3 StartTrace, Vector3 AimTrace, Quaternion AimRot)
    {
        // A null factory result skips setup but is still returned to the caller.
        var spawnedActor = MonoSingleton<FactoryProjectiles>.Instance.CreateProjectile(ProjectileClass, StartTrace, AimRot);
        if (null != spawnedActor && null != spawnedActor.GetComponent<Projectile>())
        {
            ProcessProjectileFire(spawnedActor, AimTrace);
        }
        return spawnedActor;
    }

    protected void ProcessProjectileFire(GameObject SpawnedProjectile, Vector3 SpawnedDir)
    {
        var Proj = SpawnedProjectile.GetComponent<Projectile>();
        var ProjMove = SpawnedProjectile.GetComponent<ProjectileMoveComponent>();
        
        Proj.ProjectileClass = this.ProjectileClass;
        Proj.TRACE_BULLET = OwnerWeapon.TRACE_BULLET;
        
        Proj.Instigator = OwnerWeapon.Instigator;
        // Without an instigator the projectile gets team -1 and white. Color is copied only from
        // an instigator that is an ACharacter; otherwise AiColor keeps whatever value it already
        // had.
        if (null != OwnerWeapon.Instigator)
        {
            Proj.AiTeam = OwnerWeapon.Instigator.TeamID;
            if (OwnerWeapon.Instigator as ACharacter)
            {
                Proj.AiColor = (OwnerWeapon.Instigator as ACharacter).AvatarColor;
            }
        }
        else
        {
            Proj.AiTeam = -1;
            Proj.AiColor = Color.white;
        }

        Proj.HitDamage = getAdditionalHitDamage(this.HitDamage);
        Proj.HitRadius = this.HitRadius;
        Proj.HitMomentum = this.HitMomentum;

        Proj.ExplosiveFactor = this.ExplosiveFactor;
        Proj.ExplosiveMomentum = this.ExplosiveMomentum;
        Proj.bShouldExplode = this.bShouldExplode;
        Proj.bShouldExplode_NotSelf = this.bShouldExplode_NotSelf;
        Proj.bShouldExplode_NotTeamed = this.bShouldExplode_NotTeamed;

        Proj.FissionNums = this.FissionNums;
        Proj.FissionAngle = this.FissionAngle;

        // Scales relative to the current local scale: ZoomScale 0.5 on scale 1 gives 1.5, and a
        // damage bonus then adds 0.3 per axis, giving 1.8.
        Proj.transform.localScale *= 1 + this.ZoomScale;
        // Proj.HitDamage exceeds the field only when the instigator's bonus was positive.
        if (Proj.HitDamage > HitDamage)
        {
            Proj.transform.localScale += Vector3.one * 0.3f;
        }

        ProjMove.MaxBounceCount = this.MaxBounceCount;
        ProjMove.bShouldStick = this.bShouldStick;
        ProjMove.bShouldBounce = this.bShouldBounce;
        ProjMove.bShouldTracking = this.bShouldTracking;
        ProjMove.bShouldRubberized = this.bShouldRubberized;
        ProjMove.bOnlyBounceWorldGeometry = this.bOnlyBounceWorldGeometry;

        ProjMove.bShouldFission =  this.bShouldFission;
        ProjMove.bShouldBounceFission = this.bShouldBounceFission;
        ProjMove.FissionDistance = this.FissionDistance;
        
        ProjMove.InitialMoveSpeed = this.InitialMoveSpeed;
        ProjMove.MaxMoveSpeed = this.MaxMoveSpeed;

        // Both components are initialized after every field is copied, so their setup sees the
        // final values; the aim direction is normalized here, and MaxBoundDistance is passed in
        // rather than copied.
        Proj.InitializeComponent();
        ProjMove.InitializeComponent(SpawnedDir.normalized, MaxBoundDistance);
        if (null != OwnerWeapon.Instigator)
        {
            Proj.ProcessIgnoreCollisions(OwnerWeapon.Instigator.GetComponent<Collider>());
        }
    }

}
