/*
 * Drives per-shot muzzle flashes and weapon kick for the owner weapon. NotifyActivate subscribes
 * both handlers to the weapon's fired event; NotifyPutdown removes them and stops this component's
 * coroutines. InitializeComponent must run first because it caches the fire component and the
 * flash renderers. Each shot can translate and roll the weapon, and Update eases its local
 * position back toward zero every frame.
 */
using System;
using UnityEngine;

public class WeaponRecoilAndEffectComponent : WeaponComponent
{
    [SerializeField]
    protected bool EnableMuzzleFlash = true;
    public float MuzzleFlashDuration = 0.3f;
    protected WeaponFireComponent FireComponent;
    protected SpriteRenderer[] MuzzleFlashs;

    [SerializeField]
    protected Vector3 RecoilOffset = Vector3.zero;
    [SerializeField]
    protected float RecoilDuration = 1;
    [SerializeField]	// 添加武器自身后坐力
    protected bool NeedAdjustRecoil;
    [SerializeField]
    protected float RecoilRoll;
    // 添加老兵身上后坐力
    [SerializeField]
    protected bool NeedInstigatorRecoil;
    public Vector3 Instigator_RecoilOffset;
    public float Instigator_RecoilDuration;

    /// <summary>
    /// MuzzleFlashs is indexed by muzzle slot and may hold null where a muzzle has no
    /// SpriteRenderer. A MuzzleFlashDuration of 0 falls back to half the fire interval, e.g. 0.2
    /// gives 0.1.
    /// </summary>
    public override void InitializeComponent()
    {
        FireComponent = OwnerWeapon.FireComponent;

        MuzzleFlashs = new SpriteRenderer[FireComponent.MuzzleCount];
        for (int i = 0; i < FireComponent.MuzzleCount; i++)
        {
            Transform MuzzleTransform = FireComponent.GetMuzzleTransform(i);
            MuzzleFlashs[i] = MuzzleTransform.gameObject.GetComponent<SpriteRenderer>();
        }

        if (0 == MuzzleFlashDuration)
            MuzzleFlashDuration = OwnerWeapon.FireInterval * 0.5f;
    }

    public override void NotifyActivate()
    {
        OwnerWeapon.OnNotify_Fired += new Weapon.ENotify_Fire(Notify_PlayFireEffects);
        OwnerWeapon.OnNotify_Fired += new Weapon.ENotify_Fire(Notify_ApplyWeaponRecoil);
    }

    public override void NotifyPutdown()
    {
        // Removal with new delegate instances still works because delegates compare equal by
        // target and method.
        OwnerWeapon.OnNotify_Fired -= new Weapon.ENotify_Fire(Notify_ApplyWeaponRecoil);
        OwnerWeapon.OnNotify_Fired -= new Weapon.ENotify_Fire(Notify_PlayFireEffects);
        this.StopAllCoroutines();
    }

    public void Update()
    {
        if (NeedAdjustRecoil)
        {
            doWeaponRecoveryRecoil();
        }
        if (NeedInstigatorRecoil)
        {
            doOwnerRecoveryRecoil();
        }
    }

    protected void Notify_ApplyWeaponRecoil(Weapon thisWeapon)
    {
        if (NeedAdjustRecoil)
        {
            doWeaponApplyRecoil();
        }
    }

    protected void doWeaponApplyRecoil()
    {
        // Random roll in degrees about local z, spread evenly over plus or minus half of
        // RecoilRoll; RecoilRoll 10 gives -5 to 5.
        float deflection = (UnityEngine.Random.Range(0f, 1f) - .5f) * RecoilRoll;

        this.transform.Translate(RecoilOffset, Space.Self);
        this.transform.Rotate(new Vector3(0f, 0f, deflection), Space.Self);
    }

    protected void doWeaponRecoveryRecoil()
    {
        // Eases the weapon toward its parent's origin each frame while NeedAdjustRecoil is set,
        // with a blend factor that scales with frame time.
        this.transform.localPosition = Interpolation.Hermite(transform.localPosition, Vector3.zero, RecoilDuration * Time.deltaTime);
    }

    protected void doOwnerApplyRecoil()
    {
        if (null != OwnerWeapon.Instigator)
        {
            var owner = OwnerWeapon.Instigator as ACharacter;
            // The push is skipped while the owner is moving, and its length is the magnitude of
            // Instigator_RecoilOffset, not its direction.
            if (null != owner && (false == owner.IsMoving))
            {
                var RollingDir = owner.transform.forward * -1;
                owner.transform.Translate(RollingDir * Instigator_RecoilOffset.magnitude, Space.Self);
            }
        }
    }

    protected void doOwnerRecoveryRecoil()
    {
        if (null != OwnerWeapon.Instigator)
        {
            var owner = OwnerWeapon.Instigator as ACharacter;
            if (null != owner && (false == owner.IsMoving))
            {
            }
        }
    }

    protected void doApplyOwnerRecoil()
    {
        if (null != OwnerWeapon.Instigator)
        {
            var owner = OwnerWeapon.Instigator as ACharacter;
            if (null != owner)
            {
                var RollingDir = this.transform.right * -1;
                // Pushes the owner opposite the weapon's right axis and hands StopMovement to
                // doDelayAction with Instigator_RecoilDuration to end the push.
                owner.MovementComponent.ApplyVelocity(RollingDir * Instigator_RecoilOffset.magnitude);

                this.StartCoroutine(doDelayAction(Instigator_RecoilDuration, () =>
                    {
                        owner.StopMovement();
                    }
                ));
            }
        }
    }

    protected void Notify_PlayFireEffects(Weapon thisWeapon)
    {
        if (EnableMuzzleFlash)
            PlayMuzzleFlashEffect(MuzzleFlashDuration);
    }

    /// <summary>
    /// Each active muzzle flashes its own renderer.
    /// </summary>
    public void PlayMuzzleFlashEffect(float MuzzleLightDuration = 0.2f)
    {
        int numMuzzles = FireComponent.ActiveMuzzles.Count;
        for (int Index = 0; Index < numMuzzles; Index++)
        {
            // ActiveMuzzles holds slot indices into MuzzleFlashs; sr is declared inside the loop,
            // so each coroutine's callbacks act on their own renderer.
            int Slot = FireComponent.ActiveMuzzles[Index];
            SpriteRenderer sr = MuzzleFlashs[Slot];
            if (null != sr)
            {
                this.StartCoroutine(doDelayAction(MuzzleLightDuration, () =>
                {
                    sr.gameObject.SetActive(true);
                }, () =>
                {
                    sr.gameObject.SetActive(false);
                }));
            }
        }
    }
}
