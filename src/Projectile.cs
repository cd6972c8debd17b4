/*
 * Resolves what a fired projectile does when it touches something, bounces, splits or runs out of
 * range. Callers drive it through the Process methods. Touch and out-of-range end with
 * doDestroyed, which hands the object back to FactoryProjectiles. Bounce only deals damage, and
 * fission spawns weaker copies through the same factory. impactedActor is set only while a touch
 * or bounce call runs, and doTakeFullDamage reads it to pick the direct victim. bShouldExplode
 * chooses radius damage over single-target damage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Projectile : MonoBehaviour {
	/// <summary>
	/// Its gameObject is credited as the damage source, and fission copies inherit it along with
	/// its collider in their ignore list.
	/// </summary>
	public ATargetable Instigator { get; set; }

	[HideInInspector]
	public GameObject ProjectileClass;

	[HideInInspector]
	public int AiTeam = -1;

	[HideInInspector]
	public Color AiColor = Color.white;

	protected TrailRenderer TrailTemplate;
	protected SpriteRenderer BodyComponent;
	protected ProjectileMoveComponent MoveComponent;
	/// <summary>
	/// Colliders this projectile's own collider has been told to ignore; it stays null until the
	/// first ProcessIgnoreCollisions call.
	/// </summary>
	protected List<Collider> ignoreCollisions;

	[HideInInspector]
	public bool bShouldExplode;
	[HideInInspector]
	public bool bShouldExplode_NotSelf;
	[HideInInspector]
	public bool bShouldExplode_NotTeamed;

	[HideInInspector]
	public bool isFissionProt;
	[HideInInspector]
	public float FissionAngle = 0.15f;
	[HideInInspector]
	public int FissionNums = 6;

	/// <summary>
	/// True only while doTakeRadiusDamage is running.
	/// </summary>
	protected bool bCausedDamage;
	/// <summary>
	/// The actor that doTakeFullDamage hurts; it is non-null only inside a touch or bounce call.
	/// </summary>
	protected ATargetable impactedActor;

	public GameObject ImpactHitFX;
	public GameObject ImpactEffect;
	public GameObject ImpactExplosive;

	[HideInInspector]
	public LayerMask TRACE_BULLET;
	[HideInInspector]
	public float HitDamage;
	[HideInInspector]
	public float HitRadius;
	[HideInInspector]
	public float HitMomentum;
	[HideInInspector]
	public float ExplosiveFactor;
	[HideInInspector]
	public float ExplosiveMomentum;

	/// <summary>
	/// Caches the child renderers and the move component; InitializeComponent and every path that
	/// reads MoveComponent need this to have run first.
	/// </summary>
	private void Awake() {
		TrailTemplate = GetComponentInChildren<TrailRenderer>();
		BodyComponent = GetComponentInChildren<SpriteRenderer>();
		MoveComponent = GetComponent<ProjectileMoveComponent>();
	}

	public void InitializeComponent() {
		BodyComponent.color = AiColor;
	}

	#region Process
	/// <summary>
	/// A null target still destroys the projectile, but it spawns no effect and deals no damage.
	/// </summary>
	public void ProcessTouch(ATargetable HitTarget, Vector3 HitLocation, Vector3 HitNormal, Vector3 HitDir) {
		if (null != HitTarget) {
			impactedActor = HitTarget;

			if (bShouldExplode) {
				// hit
				doSpawnImpactExplode(HitTarget, HitLocation, HitDir);
				// gun explode
				doHurtExplode(HitLocation, HitDir);
			} else {
				doSpawnImpactHitFX(HitTarget, HitLocation, HitDir);
				doHurtDamage(HitLocation, HitDir);
			}
			// Cleared so that later damage calls, such as from ProcessOutOfRange, cannot reach
			// this target.
			impactedActor = null;
		}

		doDestroyed();
	}

	public void ProcessFission(Vector3 HitLocation, Vector3 HitNormal, Vector3 HitDir) {
		// Copies are spawned in pairs, so an odd FissionNums gives one fewer (7 gives 6).
		int halfNums = FissionNums / 2;
		float dirAngle = Vector3.Angle(HitNormal, Vector3.right);
		// Vector3.Angle returns degrees, so with FissionAngle 0.15 this branch runs only when the
		// normal lies within 0.15 degrees of +x or -x; the pairs then fan out along z instead of
		// x.
		if (FissionAngle > dirAngle || FissionAngle > Vector3.Angle(HitNormal, Vector3.left)) {
			for (int i = 1; i <= halfNums; ++ i) {
				Vector3 fissDir = HitNormal;
				// Slot i is offset by FissionAngle times i: with 0.15 and 6 copies, the pairs sit
				// at ±0.15, ±0.30 and ±0.45.
				float fissAngle = FissionAngle * i;
				float fissDest = fissAngle;
				// Offsets of 1 or more wrap around: the base direction flips to the reverse of the
				// normal and the offset drops by 1, so 1.2 becomes 0.2 off the reversed normal.
				if (fissDest >= 1f) {
					fissDest = fissDest - 1f;
					fissDir = HitNormal * -1f;
				}
				Vector3 lDir = fissDir + new Vector3(0, 0, fissDest);
				Vector3 rDir = fissDir + new Vector3(0, 0, -fissDest);

				doSpawnFission(lDir, HitLocation, HitDir);
				doSpawnFission(rDir, HitLocation, HitDir);
			}
		} else {
			for (int i = 1; i <= halfNums; ++ i) {
				Vector3 fissDir = HitNormal;
				float fissAngle = FissionAngle * i;
				float fissDest = fissAngle;
				if (fissDest >= 1f) {
					fissDest = fissDest - 1f;
					fissDir = HitNormal * -1f;
				}
				Vector3 lDir = fissDir + new Vector3(fissDest, 0, 0);
				Vector3 rDir = fissDir + new Vector3(-fissDest, 0, 0);

				doSpawnFission(lDir, HitLocation, HitDir);
				doSpawnFission(rDir, HitLocation, HitDir);
			}
		}
	}

	/// <summary>
	/// Only damages a live target; the projectile is not destroyed, so it keeps moving.
	/// </summary>
	public void ProcessBounce(ATargetable HitTarget, Vector3 BounceDir, Vector3 HitLocation, Vector3 HitNormal, Vector3 HitDir) {
		if (null != HitTarget && HitTarget.IsAlive) {
			impactedActor = HitTarget;

			// bounce
			doHurtDamage(HitLocation, HitDir);
			impactedActor = null;
		}
	}

	public void ProcessIgnoreCollisions(Collider inCollider) {
		if (ignoreCollisions == null) {
			ignoreCollisions = new List<Collider>();
		}
		// Each collider is recorded once, so doDestroyed can turn every ignored pair back on.
		if (!ignoreCollisions.Contains(inCollider)) {
			ignoreCollisions.Add(inCollider);
			Physics.IgnoreCollision(GetComponent<Collider>(), inCollider);
		}
	}

	public void ProcessOutOfRange() {
		impactedActor = null;

		// Without a target, only the radius damage can hurt anything, and the blast direction is
		// the current velocity.
		if (bShouldExplode) {
			// hit
			Vector3 HitLocation = transform.position;
			Vector3 HitDir = MoveComponent.Velocity.normalized;
			doSpawnImpactExplode(null, HitLocation, HitDir);
			// gun explode
			doHurtExplode(HitLocation, HitDir);
		}

		doDestroyed();
	}

	protected void doDestroyed() {
		MoveComponent.isPauseAI = false;

		// Fission copies go back to the factory without restoring their ignored collisions.
		if (isFissionProt) {
			MonoSingleton<FactoryProjectiles>.Instance.DestroyProjectile(gameObject);
		} else {
			var selfCollider = GetComponent<Collider>();
			foreach (var eachIgnore in ignoreCollisions) {
				Physics.IgnoreCollision(selfCollider, eachIgnore, false);
			}
			ignoreCollisions.Clear();

			MonoSingleton<FactoryProjectiles>.Instance.DestroyProjectile(gameObject);
		}
	}
	#endregion

	#region Damage
	protected void doSpawnFission(Vector3 InDir, Vector3 HitLocation, Vector3 HitNormal) {
		// Each copy starts one InDir length from the hit point and is rotated from the third
		// argument (ProcessFission passes its HitDir) onto InDir.
		Vector3 spawnLocation = HitLocation + InDir;
		Quaternion spawnQuat = Quaternion.FromToRotation(HitNormal, InDir.normalized);

		var projClass = gameObject;
		GameObject spawned = MonoSingleton<FactoryProjectiles>.Instance.CreateProjectile(projClass, spawnLocation, spawnQuat);
		if (null != spawned && null != spawned.GetComponent<Projectile>()) {
			processFissionFire(spawned, InDir);
		}
	}

	protected void processFissionFire(GameObject SpawnedProjectile, Vector3 SpawnedDir) {
		Projectile projComp = SpawnedProjectile.GetComponent<Projectile>();
		ProjectileMoveComponent moveComp = SpawnedProjectile.GetComponent<ProjectileMoveComponent>();

		projComp.TRACE_BULLET = TRACE_BULLET;
		projComp.Instigator = Instigator;
		projComp.AiTeam = AiTeam;
		projComp.isFissionProt = true;
		// A copy does half the parent's damage and push but keeps the full radius: for example 40
		// damage becomes 20.
		projComp.HitDamage = HitDamage * 0.5f;
		projComp.HitRadius = HitRadius;
		projComp.HitMomentum = HitMomentum * 0.5f;
		projComp.ExplosiveFactor = ExplosiveFactor * 0.5f;
		projComp.ExplosiveMomentum = ExplosiveMomentum * 0.5f;

		projComp.transform.localScale = transform.localScale * 0.7f;
		// Copies cannot split or bounce again, so fission is limited to one generation.
		moveComp.bShouldFission = false;
		moveComp.bShouldBounceFission = false;
		moveComp.InitialMoveSpeed = MoveComponent.InitialMoveSpeed;
		moveComp.MaxMoveSpeed = MoveComponent.MaxMoveSpeed;
		moveComp.bShouldBounce = false;
		moveComp.MaxBounceCount = 0;
		// A copy travels half the parent's MaxBoundDistance.
		moveComp.InitializeComponent(SpawnedDir.normalized, MoveComponent.MaxBoundDistance * 0.5f);

		// The copy ignores the instigator's collider, as the parent shot does.
		if (null != Instigator)
			projComp.ProcessIgnoreCollisions(Instigator.GetComponent<Collider>());
	}

	#region hurt
	protected void doSpawnImpactHitFX(Targetable HitTarget, Vector3 HitLocation, Vector3 HitDir) {
		// The hit effect appears only on world geometry, not on actors.
		if (null == HitTarget || !HitTarget.IsWorldGeometry) {
			return;
		}

		if (null != ImpactHitFX) {
			var fxObject = ImpactHitFX;
			// The effect is placed 0.2 units back along the travel direction, on the near side of
			// the surface.
			GameObject spawned = MonoSingleton<FactoryProjectiles>.Instance.CreateHitFX(fxObject, HitLocation - HitDir.normalized * 0.2f, Quaternion.identity);
			if (null != spawned) {
				spawned.SetActive(true);
			}
		}
	}

	protected void doSpawnImpactExplode(Targetable HitTarget, Vector3 HitLocation, Vector3 HitDir) {
		if (null != ImpactExplosive) {
			// ImpactExplosive only switches the explosion on; just the hit location is passed to
			// ExplosionManager.
			MonoSingleton<ExplosionManager>.Instance.AddExplode(HitLocation);
		}
	}

	protected void doHurtDamage(Vector3 HitLocation, Vector3 HitDir) {
		if (HitDamage > 0f) {
			doTakeFullDamage(HitDamage, HitMomentum, HitLocation, HitDir);
		}
	}

	protected void doHurtExplode(Vector3 HitLocation, Vector3 HitDir) {
		if (HitDamage > 0f && HitRadius > 0f) {
			// Blast damage is HitDamage scaled by ExplosiveFactor: for example 40 × 0.5 gives 20
			// before falloff.
			doTakeRadiusDamage(HitDamage * ExplosiveFactor, HitRadius, HitMomentum, HitLocation, HitDir);
		}
	}

	protected virtual void doTakeFullDamage(float DamageAmount, float DamageMomentum, Vector3 HurtOrigin, Vector3 HitDir) {
		if (null != impactedActor) {
			GameObject causedBy = (null != Instigator) ? Instigator.gameObject : null;
			// Damage is rounded up to an int, so 12.1 becomes 13.
			impactedActor.TakeDamage(Mathf.CeilToInt(DamageAmount), causedBy, HurtOrigin, HitDir * DamageMomentum);
		}
	}

	protected virtual bool doTakeRadiusDamage(float DamageAmount, float DamageRadius, float DamageMomentum, Vector3 HurtOrigin, Vector3 HitDir) {
		// A call made while a blast is already running returns false and deals no damage.
		if (bCausedDamage) {
			// 重复触发
			return false;
		}

		bCausedDamage = true;
		doTakeFullDamage(DamageAmount, DamageMomentum, HurtOrigin, HitDir);
		// The impacted actor first takes the full amount, then every overlapping collider on
		// TRACE_BULLET is checked for falloff damage.
		Collider[] overlaps = Physics.OverlapSphere(HurtOrigin, DamageRadius, TRACE_BULLET);
		GameObject causedBy = (null != Instigator) ? Instigator.gameObject : null;
		foreach (var each in overlaps) {
			var otherActor = each.GetComponentInParent<ATargetable>();
			if (null != otherActor) {
				// When bShouldExplode_NotSelf is set the instigator takes no blast damage, though
				// it still gets the physics push below.
				if (!bShouldExplode_NotSelf || otherActor != Instigator) {
					// 计算衰减后的爆炸伤害
					var dist = (otherActor.Location - HurtOrigin).Size2D();
					// Falloff is linear in distance: with radius 4 and distance 1, weaken is 0.75,
					// so 20 damage becomes 15; anything at or past the radius gets none.
					var weaken = Mathf.Clamp(1f - dist / DamageRadius, 0f, 1f);
					if (0f < weaken) {
						otherActor.TakeDamage(Mathf.CeilToInt(DamageAmount * weaken), causedBy, HurtOrigin, HitDir * DamageMomentum * weaken);
					}
				}

				var otherRigidbody = otherActor.GetComponent<Rigidbody>();
				if (null != otherRigidbody) {
					// mock upon
					var upForce = ExplosiveMomentum + (UnityEngine.Random.Range(0f, 1f) - 0.5f) * ExplosiveMomentum;
					otherRigidbody.AddExplosionForce(upForce, transform.position, DamageRadius, 0.5f);
				}
			}
		}
		// Reset here so the next explosion from this projectile is not blocked.
		bCausedDamage = false;

		return true;
	}
	#endregion
	#endregion
}
