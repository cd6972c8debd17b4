/*
 * Builds the shared prefabs once, under one hidden root that survives scene loads, and exposes
 * them through static fields that Maps and the factories read. Ensure builds them in dependency
 * order: projectiles and the explosion first, then the weapons that fire them, then the pawns that
 * carry weapons. Pickups come next, then the pool whose factories take these arrays, then
 * controllers, barracks and the tree. Each Make helper assembles one kind of object from Build
 * calls and returns its root. Because the root is inactive, none of these objects runs Awake or
 * Update while under it.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The prefab files: made once and kept, like assets, under an inactive root that scene loads keep,
/// so they never tick themselves.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Set once by Ensure; a non-null root means every prefab field below is already filled.
    /// </summary>
    static Transform root;

    /// <summary>
    /// These stay null until Ensure has run.
    /// </summary>
    public static GameObject Pool, Player, Robot, Barrack, Barrack1, Barrack2, Tree, Explosion;
    public static GameObject Bullet, Shell, Rocket, Bubble, Tombstone;
    public static GameObject[] Pawns, Heroes, Weapons;

    /// <summary>Pawn IDs, the order of FactoryPawns.AllPawnClass.</summary>
    public const int MARINE = 0, FIREBAT = 1, MACHINE = 2, MEDIC = 3, GOD = 4, TANK_MULTI = 5, TANK_ROCKET = 6;

    public static void Ensure()
    {
        // Calls from later level loads return here, so the prefabs are built only once while the
        // static root lives.
        if (null != root)
        {
            return;
        }
        GameObject holder = new GameObject("Prefabs");
        // The holder is kept across scene loads and made inactive, so the children built under it
        // stay inactive in the hierarchy and their scripts never run Awake, Start or Update.
        Object.DontDestroyOnLoad(holder);
        holder.SetActive(false);
        root = holder.transform;

        // Bullets carry no explosive; Explosion is made next so that Shell and Rocket can
        // reference it.
        Bullet = MakeProjectile("Bullet", 0.08f, null);
        Explosion = Obj("Explosion", root);
        Explosion.AddComponent<ParticleSystem>();
        Shell = MakeProjectile("Shell", 0.12f, Explosion);
        Rocket = MakeProjectile("Rocket", 0.1f, Explosion);

        // The arguments are range, fire interval, damage, blast radius and tracking. A radius
        // above 0 makes the shot explode, so only Cannon and Launcher explode, and only Launcher
        // tracks.
        GameObject rifle = MakeFirearm("Rifle", Bullet, 4f, 0.8f, 8f, 0f, false);
        GameObject pistol = MakeFirearm("Pistol", Bullet, 3f, 1.2f, 4f, 0f, false);
        GameObject gatling = MakeFirearm("Gatling", Bullet, 4.5f, 0.25f, 5f, 0f, false);
        GameObject cannon = MakeFirearm("Cannon", Shell, 5f, 2f, 20f, 1.5f, false);
        GameObject launcher = MakeFirearm("Launcher", Rocket, 6f, 2.5f, 25f, 1.5f, true);
        GameObject flamer = MakeFlamer("Flamer");
        // Weapons in this order go to FactoryWeapons.
        Weapons = new[] { rifle, pistol, gatling, cannon, launcher, flamer };

        // Each entry gives health, dropExprs, weapon, speed and rating, at the index of its ID
        // constant; for example, Pawns[5] is TankMulti with 300 health and the Cannon.
        Pawns = new[]
        {
            MakeUnit<AST_Marine>("Marine", 100, 1, rifle, 1.3f, 1),
            MakeUnit<AST_Firebat>("Firebat", 120, 1, flamer, 1.3f, 2),
            MakeUnit<AST_Machine>("Machine", 150, 2, gatling, 1.2f, 3),
            MakeUnit<AST_Medic>("Medic", 80, 2, pistol, 1.3f, 2),
            MakeUnit<AST_God>("God", 80, 3, pistol, 1.2f, 3),
            MakeUnit<AST_TankMulti>("TankMulti", 300, 4, cannon, 1f, 4),
            MakeUnit<AST_TankRocket>("TankRocket", 250, 4, launcher, 1f, 4),
        };
        Heroes = new[] { MakeUnit<AST_Hero_Marine>("HeroMarine", 300, 5, rifle, 1.4f, 10) };

        // Bubbles use the pickup layer, which Maps.Level makes touch-pickable; tombstones stay on
        // layer 0 and cannot be picked that way.
        Bubble = MakePickup<DroppedPickup_Bubble>("Bubble", LAYER_PICKUP);
        // Two bubble kinds, Marine and Firebat, each with a sprite named after it.
        Set(Bubble.GetComponent<DroppedPickup_Bubble>(), "elems", new[]
        {
            new DroppedPickup_Bubble.TSoliderElem { ID = MARINE, Spr = new UnityEngine.Sprite { name = "Marine" } },
            new DroppedPickup_Bubble.TSoliderElem { ID = FIREBAT, Spr = new UnityEngine.Sprite { name = "Firebat" } },
        });
        Tombstone = MakePickup<DroppedPickup_TombStone>("Tombstone", 0);

        // The pool holds the SpawnPool and four factories fed with the arrays above, which is why
        // it is built after them.
        Pool = Obj("SpawnPool", root);
        Pool.AddComponent<SpawnPool>();
        Pool.AddComponent<AutoDontDestroyOnLoad>();
        Add<FactoryPawns>(Pool, "AllPawnClass", Pawns, "AllHerosClass", Heroes);
        Add<FactoryWeapons>(Pool, "AllWeaponClass", Weapons);
        Add<FactoryProjectiles>(Pool, "AllProjectileClass", new[] { Bullet, Shell, Rocket });
        Add<FactoryDroppedPickup>(Pool, "Dropped_Bubble", Bubble, "Dropped_Tombstone", Tombstone);

        // The player is not AI-driven. The robot is, and it also gets an upgrade component and all
        // four formations.
        Player = MakeController<AIPlayer>("Player", false);
        Robot = MakeController<AIRobot>("Robot", true);
        AIRobot robot = Robot.GetComponent<AIRobot>();
        Set(robot, "aiUpgradeComp", Robot.AddComponent<AIUpgradeComponent>(),
            "AllFmts", new[] { EFORMATION.NORMAL, EFORMATION.SQUARE, EFORMATION.WEDGE, EFORMATION.CIRCLE });

        // Each barrack recruits one pawn ID from a stock: 5 Marines, 3 Firebats or 2 Machines.
        Barrack = MakeBarrack("Barrack", MARINE, 5);
        Barrack1 = MakeBarrack("BarrackFirebat", FIREBAT, 3);
        Barrack2 = MakeBarrack("BarrackMachine", MACHINE, 2);

        Tree = Obj("Tree", root);
        // Trees sit on the obstacle layer, which TRACE_BULLET includes, and have a solid 0.8 box
        // that cannot be damaged.
        Tree.layer = LAYER_OBSTACLE;
        Collide<BoxCollider>(Tree, false, 0.8f);
        Add<AObstacle>(Tree, "IsWorldGeometry", true, "bCanBeDamaged", false);
        Sprite("Leaves", Tree.transform, Color.green);
    }

    #region -- units --
    static GameObject MakeUnit<T>(string name, int health, int drop, GameObject weapon, float speed, int rating) where T : ASoldier
    {
        GameObject go = Obj(name, root);
        // Units use the unit layer, which bullet traces hit, and get a Rigidbody and a solid 0.25
        // sphere.
        go.layer = LAYER_UNIT;
        go.AddComponent<Rigidbody>();
        Collide<SphereCollider>(go, false, 0.25f);
        Add<BaseMoveComponent>(go, "MaxSpeed", speed);
        go.AddComponent<AudioSource>();

        SpriteRenderer body = Sprite("Body", go.transform, Color.white);
        // The body gets a colour flash tween of 0.2 s and a bob tween of 0.3 s that moves it 0.05
        // along z; both stay disabled until played.
        TweenColor twc = body.gameObject.AddComponent<TweenColor>();
        twc.duration = 0.2f;
        twc.enabled = false;
        TweenPosition bob = body.gameObject.AddComponent<TweenPosition>();
        bob.duration = 0.3f;
        bob.to = new Vector3(0f, 0f, 0.05f);
        bob.enabled = false;
        // The team flag sits 0.1 up and 0.3 along z from the unit.
        SpriteRenderer flag = Sprite("Flag", go.transform, Color.white, new Vector3(0f, 0.1f, 0.3f));
        Transform socket = Obj("Socket", go.transform).transform;

        HUDHealthBar bar = MakeHealthBar(go.transform);
        // Every unit gets these shared fields; the type checks below add parts that only some unit
        // classes use.
        T unit = Add<T>(go, "baseMaxHealth", health, "dropExprs", drop, "TeamRating", rating, "WeaponDefault", weapon,
            "healthBar", bar, "TeamFlags", flag, "MoveTP_Anim", bob, "Socket_Weapon", socket, "bCanBeDamaged", true,
            "IsProjectileTarget", true, "AvatarSkins", new AAgent.AvatarSkin { Body = body, Twc = twc });

        // Only Marine and Firebat get an Animator on the body.
        if (unit is AST_Marine || unit is AST_Firebat)
        {
            Set(unit, "animator", body.gameObject.AddComponent<Animator>());
        }
        // AST_PowerBase units get a power bar, which Commands.Show prints as power value/max.
        if (unit is AST_PowerBase)
        {
            Set(unit, "powerBar", MakePowerBar("PowerBar", go.transform));
        }
        if (unit is AST_Medic)
        {
            LineRenderer beam = Obj("Beam", go.transform).AddComponent<LineRenderer>();
            // The medic's beam starts hidden.
            beam.enabled = false;
            Set(unit, "TractionLine", beam);
        }
        if (unit is AST_God)
        {
            SpriteRenderer light = Sprite("SpellLight", go.transform, Color.yellow);
            TweenScale ts = light.gameObject.AddComponent<TweenScale>();
            // The god's spell light grows from half to double size.
            ts.from = Vector3.one * 0.5f;
            ts.to = Vector3.one * 2f;
            Set(unit, "SpellLight", light, "TSLight", ts);
        }
        if (unit is AST_Hero_Marine)
        {
            // The hero gets a TeamInfoComponent with a TeamName label child.
            TeamInfoComponent info = go.AddComponent<TeamInfoComponent>();
            Set(info, "TeamName", Label("TeamName", go.transform));
        }
        return go;
    }

    static HUDHealthBar MakeHealthBar(Transform parent)
    {
        GameObject go = Obj("HealthBar", parent);
        // The Name label sits under the HUDHealthBar, so Commands.Show leaves it out of its text
        // lines.
        Label("Name", go.transform);
        Slider s = Obj("Slider", go.transform).AddComponent<Slider>();
        GameObject fill = Obj("Fill", s.transform);
        fill.AddComponent<Image>();
        // The fill's alpha tween starts from 0.2; its other values stay at their defaults.
        fill.AddComponent<TweenAlpha>().from = 0.2f;
        return go.AddComponent<HUDHealthBar>();
    }

    static HUDPowerBar MakePowerBar(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        // Bar makes a Slider with maxValue 1 and a Fill image.
        Bar("Slider", go.transform);
        return go.AddComponent<HUDPowerBar>();
    }
    #endregion

    #region -- weapons and projectiles --
    /// <summary>
    /// A muzzle for each index of MathUtility.GetDirection8 (4 is +z, each next one 45 degrees on
    /// toward +x), laid in the ground plane with its local up, the 2D aim, pointing its own way.
    /// </summary>
    static GameObject MakeWeapon(string name, out Transform[] muzzles)
    {
        GameObject go = Obj(name, root);
        muzzles = new Transform[8];
        for (int i = 0; i < muzzles.Length; ++i)
        {
            // The muzzle gets (i - 4) * 45 degrees of yaw after a 90 degree tilt. Muzzle4 sits at
            // (0, 0, 0.3), Muzzle6 at (0.3, 0, 0), Muzzle0 at (0, 0, -0.3) and Muzzle5 at about
            // (0.21, 0, 0.21).
            Quaternion aim = Quaternion.Euler(90f, (i - 4) * 45f, 0f);
            muzzles[i] = Obj("Muzzle" + i, go.transform, aim * Vector3.up * 0.3f).transform;
            muzzles[i].localRotation = aim;
            // Each muzzle has a SpriteRenderer that starts disabled.
            muzzles[i].gameObject.AddComponent<SpriteRenderer>().enabled = false;
        }
        // WeaponClass is the weapon's name; the int mask is cast to a LayerMask for the field.
        Add<Weapon>(go, "WeaponClass", name, "TRACE_BULLET", (LayerMask)TRACE_BULLET);
        return go;
    }

    static GameObject MakeFirearm(string name, GameObject projectile, float range, float interval, float damage, float radius, bool tracking)
    {
        Transform[] muzzles;
        GameObject go = MakeWeapon(name, out muzzles);
        Add<WeaponFire_Firearms>(go, "FireType", WeaponFireComponent.EFIRETYPE.PROJECTILE, "MuzzleTrans", muzzles,
            "MaxFireRange", range, "MaxFireInterval", interval, "IsPelletFire", false, "FireSpreed", 0.1f);
        Add<WeaponAmmunitionComponent>(go, "MaxMagSize", 10, "HasInfiniteSpareAmmo", true, "ReloadTime", 1f);
        // Shots may travel half again their range: the Rifle's MaxBoundDistance is 4 * 1.5 = 6.
        // bShouldExplode follows the radius, so the Bullet weapons, with radius 0, never explode.
        Add<WeaponProjectileComponent>(go, "ProjectileClass", projectile, "InitialMoveSpeed", 8f, "MaxMoveSpeed", 14f,
            "HitDamage", damage, "HitRadius", radius, "HitMomentum", 1f, "MaxBoundDistance", range * 1.5f,
            "bShouldExplode", 0f < radius, "bShouldExplode_NotSelf", true, "bShouldTracking", tracking, "ExplosiveFactor", 1f);
        Add<WeaponRecoilAndEffectComponent>(go, "MuzzleFlashDuration", 0.1f);
        return go;
    }

    static GameObject MakeFlamer(string name)
    {
        Transform[] muzzles;
        GameObject go = MakeWeapon(name, out muzzles);
        // The flamer has no projectile; its spray is a child sprite that its alpha tween fades
        // from full to clear.
        GameObject spray = Obj("Spray", go.transform);
        spray.AddComponent<SpriteRenderer>();
        TweenAlpha ta = spray.AddComponent<TweenAlpha>();
        ta.from = 1f;
        ta.to = 0f;
        Add<WeaponFire_Throwers>(go, "FireType", WeaponFireComponent.EFIRETYPE.CUSTOM, "MuzzleTrans", muzzles,
            "MaxFireRange", 2.5f, "MaxFireInterval", 1.5f, "MaxFireCaliber", 0.5f, "SprayClass", spray, "SprayTA", ta,
            "SprayTime", 1f, "SprayDamage", 12f);
        Add<WeaponAmmunitionComponent>(go, "MaxMagSize", 10, "HasInfiniteSpareAmmo", true, "ReloadTime", 1f);
        return go;
    }

    static GameObject MakeProjectile(string name, float radius, GameObject explosive)
    {
        GameObject go = Obj(name, root);
        // A trigger sphere, so projectiles report overlaps instead of colliding.
        Collide<SphereCollider>(go, true, radius);
        Sprite("Body", go.transform, Color.white);
        Obj("Trail", go.transform).AddComponent<TrailRenderer>();
        go.AddComponent<ProjectileMoveComponent>();
        // Bullet passes null here, so it has no impact explosive.
        Add<Projectile>(go, "ImpactExplosive", explosive);
        return go;
    }
    #endregion

    #region -- controllers, pickups, barracks --
    static GameObject MakeController<T>(string name, bool isAI) where T : AIPlayer
    {
        GameObject go = Obj(name, root);
        go.AddComponent<ReasearchComponent>();
        go.AddComponent<ScoreComponent>();
        go.AddComponent<UpgradeComponent>();
        go.AddComponent<FormationComponent>();
        go.AddComponent<AudioSource>();
        Transform center = Obj("TeamCenter", go.transform).transform;
        // Every controller starts with four Marines (ID 0) and hero ID 0 in the normal formation,
        // with bShouldCapture on.
        T ctl = Add<T>(go, "isAIContrll", isAI, "initializeUnits", new[] { MARINE, MARINE, MARINE, MARINE },
            "initializeHeroID", 0, "initializeFMT", EFORMATION.NORMAL, "bShouldCapture", true, "TeamCenter", center);
        AddTriggers(go, ctl);
        return go;
    }

    /// <summary>The enemy detector and the tombstone detector that every controller carries.</summary>
    public static void AddTriggers(GameObject go, AIController owner)
    {
        GameObject detect = Obj("DetectTargetable", go.transform);
        Collide<SphereCollider>(detect, true, 5f);
        Add<Trigger_DetectTargetable>(detect, "Owner", owner);
        GameObject tomb = Obj("DetectTomb", go.transform);
        Collide<SphereCollider>(tomb, true, 4f);
        // A kinematic Rigidbody lets this trigger report overlaps with pickups, which carry none,
        // without physics moving it. The target detector has no Rigidbody of its own, while units
        // carry theirs.
        tomb.AddComponent<Rigidbody>().isKinematic = true;
        Add<Trigger_DetectTomb>(tomb, "Owner", owner);
    }

    static GameObject MakePickup<T>(string name, int layer) where T : DroppedPickup
    {
        GameObject go = Obj(name, root);
        go.layer = layer;
        Collide<SphereCollider>(go, true, 0.3f);
        Add<T>(go, "Body", Sprite("Body", go.transform, Color.white));
        return go;
    }

    static GameObject MakeBarrack(string name, int recruitID, int stock)
    {
        GameObject go = Obj(name, root);
        // The body: what TreeClusterBuilder keeps clear of among its IgnoreSetGOs' children.
        Collide<BoxCollider>(go, false, 3f);
        // Two recruit doors on either side of x = 0, at (1, 0.5, -1) and (-1, 0.5, -1).
        Transform recruit = Obj("Recruit", go.transform).transform;
        Obj("Door0", recruit, new Vector3(1f, 0.5f, -1f));
        Obj("Door1", recruit, new Vector3(-1f, 0.5f, -1f));
        // Body is the first SpriteRenderer in the barrack, since the Recruit children before it
        // hold none, so Commands.Holder reads its tint.
        SpriteRenderer body = Sprite("Body", go.transform, Color.gray);
        MakeZone("Zone", go.transform, 1.5f);
        HUDPowerBar power = MakePowerBar("RecruitPower", go.transform);
        // MaxRecruitCount is the stock, and each recruit takes a RecruitTime of 1.
        Add<ABarrack>(go, "AllBodys", new List<SpriteRenderer> { body }, "RecruitTrans", recruit, "RecruitPower", power,
            "MaxRecruitCount", stock, "RecruitID", recruitID, "RecruitTime", 1f);
        return go;
    }

    /// <summary>A capture zone: a trigger with the two influence sliders and their images.</summary>
    public static Trigger_DetectForces MakeZone(string name, Transform parent, float radius)
    {
        GameObject go = Obj(name, parent);
        Collide<SphereCollider>(go, true, radius);
        // Two bars, one per influence side, each with a Fill image.
        Slider s0 = Bar("Influence0", go.transform), s1 = Bar("Influence1", go.transform);
        // includeInactive true finds each slider's Fill image even when the zone is inactive, as
        // it is under the prefab root.
        return Add<Trigger_DetectForces>(go, "Influence0", s0, "Influence1", s1,
            "InfluenceImage0", s0.GetComponentInChildren<Image>(true), "InfluenceImage1", s1.GetComponentInChildren<Image>(true));
    }
    #endregion
}
