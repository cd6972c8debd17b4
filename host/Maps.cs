/*
 * Builds each playable level in code. Level<T> makes sure the shared prefabs exist, then lays out
 * the camera, floor, managers, HUD and touch input. It hands a fresh Map object to the map's
 * content callback, which places spawn points, barracks, springs, neutral camps and trees. Last,
 * it adds the GameManager object carrying the mode component T and a GameManager. The map methods
 * then set fields on the returned mode or link scene objects to it, because the mode exists only
 * after the callback has run.
 */
using System;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static Build;

/// <summary>
/// The level scenes: what every level holds (Level), and each map's own objects on top of it.
/// </summary>
public static class Maps
{
    #region -- maps --
    public static void FreeAll()
    {
        // Level returns the mode after the map and GameManager are built; the Set below overrides
        // the mode's fields with this map's numbers.
        GameMode_FreeAll mode = Level<GameMode_FreeAll>(FreeAllContent);
        Set(mode, "InitialEnemiesNums", 4, "MaxEnemiesNums", 31, "RegenerationTime", 5f);
    }

    static void FreeAllContent(Transform map)
    {
        // A spawn point for each of the five teams: the player and InitialEnemiesNums robots.
        Vector3[] corners = { new Vector3(-10f, 0.5f, -10f), new Vector3(10f, 0.5f, -10f), new Vector3(-10f, 0.5f, 10f), new Vector3(10f, 0.5f, 10f), new Vector3(0f, 0.5f, 14f) };
        List<SpawnPoint> points = new List<SpawnPoint>();
        for (int i = 0; i < corners.Length; ++i)
        {
            // Each point is kept for Trees, which leaves space around it.
            points.Add(SpawnBase("SpawnPoint" + i, map, corners[i], false));
        }
        // Two base barrack markers, one Random12 marker and one Random23 marker; the returned
        // Barracks transform goes to Trees as ground to keep clear.
        Transform barracks = Barracks(map, new[] { new Vector3(0f, 0f, -6f), new Vector3(0f, 0f, 6f) }, new[] { new Vector3(-6f, 0f, 0f) }, new[] { new Vector3(6f, 0f, 0f) });
        // A health spring (isHealth true), also kept clear of trees.
        Transform spring = Spring(map, new Vector3(-5f, 0.5f, 5f), true);
        // Pawn bounds as Neutral reads them: (2,4,0) means two or three of pawn 0, and (0,2,0)
        // means none or one of pawn 1.
        Neutral(map, new Vector3(0f, 0.5f, 0f), new Vector3(2f, 4f, 0f), new Vector3(0f, 2f, 0f));
        Trees(map, points, new List<Transform> { barracks, spring });
    }

    public static void Capture()
    {
        Level<GameMode_Capture>(map =>
        {
            // Two capture points facing each other across the centre, at x = -8 and x = 8.
            SpawnCapture("SpawnPoint0", map, new Vector3(-8f, 0.5f, 0f));
            SpawnCapture("SpawnPoint1", map, new Vector3(8f, 0.5f, 0f));
            // There are no Random12 markers here, so only the base barracks and one Random23
            // barrack are placed.
            Barracks(map, new[] { new Vector3(0f, 0f, -5f), new Vector3(0f, 0f, 5f) }, new Vector3[0], new[] { new Vector3(4f, 0f, 8f) });
            // A non-health spring at the centre.
            Spring(map, new Vector3(0f, 0.5f, 0f), false);
            // Camps that beat a level-1 squad charging them: the round's only enemies.
            Neutral(map, new Vector3(4f, 0.5f, -8f), new Vector3(4f, 6f, 0f), new Vector3(2f, 3f, 0f), new Vector3(1f, 2f, 0f));
            // The mirror camp at (-4, 8) has the same bounds: four or five of pawn 0, two of pawn
            // 1 and one of pawn 2.
            Neutral(map, new Vector3(-4f, 0.5f, 8f), new Vector3(4f, 6f, 0f), new Vector3(2f, 3f, 0f), new Vector3(1f, 2f, 0f));
        });
    }

    public static void TowerDefense()
    {
        Level<GameMode_TD>(map =>
        {
            // Only the central point is primary; the three outer points are not.
            SpawnBase("SpawnPrimary", map, new Vector3(0f, 0.5f, -3f), true);
            SpawnBase("SpawnWest", map, new Vector3(-14f, 0.5f, 8f), false);
            SpawnBase("SpawnEast", map, new Vector3(14f, 0.5f, 8f), false);
            SpawnBase("SpawnNorth", map, new Vector3(0f, 0.5f, 16f), false);
            // This map has no Random23 markers.
            Barracks(map, new[] { new Vector3(-6f, 0f, 4f), new Vector3(6f, 0f, 4f) }, new[] { new Vector3(0f, 0f, 9f) }, new Vector3[0]);
        });
    }

    public static void Tutorial()
    {
        GameMode_Tutorial mode = Level<GameMode_Tutorial>(map =>
        {
            SpawnBase("SpawnPoint0", map, new Vector3(0f, 0.5f, 0f), false);
            Transform steps = Obj("Tutorial", map).transform;
            GameObject next = null;
            // Steps are built from last to first so that each trigger can be handed the hint of
            // the step after it. Step 5 gets null, step 4 gets step 5's hint, and so on.
            for (int step = 5; step >= 1; --step)
            {
                // Zones sit 4 units apart along +z, step 1 at z = 4 and step 5 at z = 20, each a
                // one-unit trigger sphere.
                GameObject zone = Obj("Trigger_Tutorial" + step, steps, new Vector3(0f, 0.5f, 4f * step));
                Collide<SphereCollider>(zone, true, 1f);
                GameObject hint = Obj("Tuto_" + step, zone.transform);
                Label("Hint", hint.transform, "Step " + step + ": lead your squad here");
                // Only the first hint starts shown.
                hint.SetActive(1 == step);
                Add<Trigger_Tutorial>(zone, "Tuto_GO", hint, "Tuto_NextGO", next, "Tuto_Step", step);
                next = hint;
            }
        });
        // The mode exists only once Level has returned, so the triggers are linked to it
        // afterwards; FindObjectsOfType finds them because the zones are active.
        foreach (Trigger_Tutorial t in UnityEngine.Object.FindObjectsOfType<Trigger_Tutorial>())
        {
            Set(t, "GT", mode);
        }
    }
    #endregion

    #region -- what every level holds --
    /// <summary>
    /// Camera, floor, pool, managers, HUD, input and the GameManager with the map's mode.
    /// </summary>
    public static T Level<T>(Action<Transform> content) where T : GameMode
    {
        // Ensure builds the prefabs on the first level and returns at once on later ones, so all
        // levels share the same prefab objects.
        Prefabs.Ensure();

        GameObject cam = Obj("Main Camera", null, new Vector3(0f, 10f, 0f));
        cam.tag = "MainCamera";
        // At height 10 and turned 90 degrees about x, the camera looks straight down on the ground
        // plane.
        cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        cam.AddComponent<Camera>().orthographicSize = 5.5f;
        cam.AddComponent<SmoothFollow2D>();
        // Grayscale starts off; Commands.Show reports it once it is enabled.
        cam.AddComponent<Grayscale>().enabled = false;

        GameObject floor = Obj("Floor");
        floor.layer = LAYER_FLOOR;
        // An 80 by 80 collider centred on the origin, 0.1 thick.
        floor.AddComponent<BoxCollider>().size = new Vector3(80f, 0.1f, 80f);
        // Touch picking looks at the floor and pickup layers only, (1 << 8) | (1 << 9) = 768, so
        // units and obstacles are not picked.
        EasyTouch.Set3DPickableLayer((1 << LAYER_FLOOR) | (1 << LAYER_PICKUP));

        // The loader gets the pool prefab that holds the pawn, weapon, projectile and pickup
        // factories.
        Add<LevelLoader>(Obj("LevelLoader"), "spawnPoolPrefab", Prefabs.Pool);
        Obj("CheatManager").AddComponent<CheatManager>();
        Add<ExplosionManager>(Obj("ExplosionManager"), "ImpactExplosive", Prefabs.Explosion);
        Obj("NavigationManager").AddComponent<NavigationManager>();
        // Two school lists of three upgrades each, and two cheat entries at levels 2 and 6 that
        // both raise the troop limit.
        Add<AIUpgradeManager>(Obj("AIUpgradeManager"),
            "SchoolUpgrade", new[]
            {
                new AIUpgradeManager.TSchoolList { Elems = new List<EREASEARCH_UPGRADE> { EREASEARCH_UPGRADE.SOLDIER_HPUP, EREASEARCH_UPGRADE.SOLDIER_ATTACKUP, EREASEARCH_UPGRADE.SOLDIER_ARMORUP } },
                new AIUpgradeManager.TSchoolList { Elems = new List<EREASEARCH_UPGRADE> { EREASEARCH_UPGRADE.SOLDIER_ATTACKUP, EREASEARCH_UPGRADE.MARINE_HP, EREASEARCH_UPGRADE.SOLDIER_SHIELDUP } },
            },
            "CheatUpgrade", new[]
            {
                new AIUpgradeManager.TSchoolElems { Level = 2, Priority = EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT, Upgrades = new[] { EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT } },
                new AIUpgradeManager.TSchoolElems { Level = 6, Priority = EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT, Upgrades = new[] { EREASEARCH_UPGRADE.SOLDIER_HPUP, EREASEARCH_UPGRADE.TROOPS_UPPER_LIMIT } },
            });

        // The HUD and touch input are built before the map content; Touch needs the floor for its
        // FloorObject.
        Hud();
        Touch(floor);

        Transform map = Obj("Map").transform;
        // Everything the callback places is parented under Map.
        content(map);

        GameObject gm = Obj("GameManager");
        // Units go under a new root Pawns object; the player and robot controllers come from the
        // prefabs.
        T mode = Add<T>(gm, "PrefabPlayer", Prefabs.Player, "PrefabOther", Prefabs.Robot, "AllPawnContainer", Obj("Pawns"));
        // GameManager is added after the mode, on the same object, once the map already exists.
        gm.AddComponent<GameManager>();
        return mode;
    }

    static void Hud()
    {
        GameObject go = Obj("GameHUD");
        GameHUD hud = go.AddComponent<GameHUD>();
        // The GameHUD object itself serves as the UI layer; the regions below are assigned to
        // public fields directly rather than through Set.
        hud.UILayer = go;

        GameObject score = Obj("HUDScore", go.transform);
        hud.hudScoreRegion = Add<HUDScoreRegion>(score, "scoreText", Label("Score", score.transform));

        GameObject level = Obj("HUDLevel", go.transform);
        // The level region gets an experience bar, a level text and a troop-limit text.
        hud.hudLevelRegion = Add<HUDLevelRegions>(level, "exprBar", Bar("Exper", level.transform),
            "lvlText", Label("Level", level.transform), "limitText", Label("Troops", level.transform));

        GameObject research = Obj("HUDResearch", go.transform);
        HUDResearchRegions.HUDUpgrade[] cards = new HUDResearchRegions.HUDUpgrade[3];
        // Three upgrade cards, each a button with no click action of its own, a flip tween and
        // four pictures named Reverse, Icon, Locked and MaskGray.
        for (int i = 0; i < 3; ++i)
        {
            Button card = Btn("Card" + i, research.transform, null);
            cards[i] = new HUDResearchRegions.HUDUpgrade
            {
                GO = card.gameObject, Btn = card, TFC = card.gameObject.AddComponent<TweenFlipCards>(),
                Reverse = Picture("Reverse", card.transform), Icon = Picture("Icon", card.transform),
                Locked = Picture("Locked", card.transform), MaskGray = Picture("MaskGray", card.transform),
            };
        }
        hud.hudResearchRegions = Add<HUDResearchRegions>(research, "hudList", cards);

        GameObject formation = Obj("HUDFormation", go.transform);
        HUDFormationRegions fr = formation.AddComponent<HUDFormationRegions>();
        EFORMATION[] fmts = { EFORMATION.NORMAL, EFORMATION.SQUARE, EFORMATION.WEDGE, EFORMATION.CIRCLE };
        for (int i = 0; i < fmts.Length; ++i)
        {
            GameObject b = null;
            // b is declared inside the loop and assigned when Btn returns, so each click handler
            // reads its own button, which is set well before any click.
            b = Btn("Formation" + fmts[i], formation.transform, () => fr.OnClicked(b)).gameObject;
            // Writes into the component's own hudList array; the four formations take slots 0 to 3
            // in the order of fmts.
            fr.hudList[i] = new HUDFormationRegions.HUDFormation
            {
                GO = b, Icon = Picture("Icon", b.transform), Bg = Picture("Bg", b.transform), Icon2 = Picture("Icon2", b.transform), Fmt = fmts[i],
            };
        }
        hud.hudFormationRegion = fr;

        GameObject over = Obj("PanelOver", go.transform);
        HUDPanel_OverGame overPanel = null;
        // overPanel is still null while its buttons are made; the handlers read it at click time,
        // after the assignment.
        hud.hudPanelOverGame = overPanel = Add<HUDPanel_OverGame>(over, "txtTitle", Label("Title", over.transform, "Game Over"),
            "BtnReplay", Btn("BtnReplay", over.transform, () => overPanel.OnBtnReplay()),
            "BtnHome", Btn("BtnHome", over.transform, () => overPanel.OnBtnHome()),
            "txtCurrScore", Label("Score", over.transform), "txtKilled", Label("Killed", over.transform),
            "imgNewRecord", Picture("NewRecord", over.transform), "imgStars", Stars(over.transform));
        // The rating button is wired only through its handler and kept in no field.
        Btn("BtnRating", over.transform, () => overPanel.OnBtnRating());

        GameObject victory = Obj("PanelVictory", go.transform);
        HUDPanel_VictoryGame victoryPanel = null;
        hud.hudPanelVictoryGame = victoryPanel = Add<HUDPanel_VictoryGame>(victory, "txtTitle", Label("Title", victory.transform, "Victory"),
            "BtnContinue", Btn("BtnContinue", victory.transform, () => victoryPanel.OnBtnContinue()), "imgStars", Stars(victory.transform));
    }

    static Image[] Stars(Transform parent)
    {
        // Named Star1 to Star3 so that Commands.Show can count the shown ones per panel.
        return new[] { Picture("Star1", parent), Picture("Star2", parent), Picture("Star3", parent) };
    }

    static void Touch(GameObject floor)
    {
        GameObject go = Obj("GestureTouch");
        LineRenderer line = Obj("GestureLine", go.transform).AddComponent<LineRenderer>();
        GameObject ind = Obj("Indicator", go.transform);
        SpriteRenderer ring = Sprite("Ring", ind.transform, Color.white);
        // The tap ring fades from full to clear and drops from 0.5 to the ground over half a
        // second; both tweens start disabled.
        TweenAlpha fade = ring.gameObject.AddComponent<TweenAlpha>();
        fade.from = 1f;
        fade.to = 0f;
        fade.duration = 0.5f;
        fade.enabled = false;
        TweenPosition drop = ring.gameObject.AddComponent<TweenPosition>();
        drop.from = new Vector3(0f, 0.5f, 0f);
        drop.to = Vector3.zero;
        drop.duration = 0.5f;
        drop.enabled = false;
        HUDIndicator indicator = Add<HUDIndicator>(ind, "twas", new[] { fade }, "twps", new[] { drop });
        // Gesture_Touch gets the floor object, the line renderer and the indicator.
        Add<Gesture_Touch>(go, "FloorObject", floor, "gestureLineRenderer", line, "hudIndicator", indicator);
    }
    #endregion

    #region -- map objects --
    static SpawnPoint SpawnBase(string name, Transform map, Vector3 pos, bool primary)
    {
        GameObject go = Obj(name, map, pos);
        // The zone is made before the Base sprite and holds only UI images, so Commands.Holder
        // reads the Base sprite's tint.
        Prefabs.MakeZone("Zone", go.transform, 1.5f);
        return Add<SpawnPoint_Base>(go, "Base", Sprite("Base", go.transform, Color.gray), "isPrimary", primary);
    }

    static SpawnPoint SpawnCapture(string name, Transform map, Vector3 pos)
    {
        GameObject go = Obj(name, map, pos);
        Prefabs.MakeZone("Zone", go.transform, 1.5f);
        // Base is made before Flag, so Base is the sprite Commands.Holder reads.
        return Add<SpawnPoint_Capture>(go, "Base", Sprite("Base", go.transform, Color.gray), "TeamFlags", Sprite("Flag", go.transform, Color.gray));
    }

    /// <summary>
    /// Barracks on Waypos_Barrack markers (base) and Waypos markers (random kinds); the builder is
    /// their parent.
    /// </summary>
    static Transform Barracks(Transform map, Vector3[] bases, Vector3[] rnd12, Vector3[] rnd23)
    {
        GameObject go = Obj("Barracks", map);
        Transform b = Obj("BaseWP", go.transform).transform, r12 = Obj("Random12", go.transform).transform, r23 = Obj("Random23", go.transform).transform;
        // Each group gets one Waypos child with a Waypos_Barrack per position; an empty array
        // leaves that group without markers.
        foreach (Vector3 p in bases) Obj("Waypos", b, p).AddComponent<Waypos_Barrack>();
        foreach (Vector3 p in rnd12) Obj("Waypos", r12, p).AddComponent<Waypos_Barrack>();
        foreach (Vector3 p in rnd23) Obj("Waypos", r23, p).AddComponent<Waypos_Barrack>();
        // PrefabObjs follows the Prefabs order: the Marine, Firebat and Machine barracks.
        Add<BarrackClusterBuilder>(go, "PrefabObjs", new[] { Prefabs.Barrack, Prefabs.Barrack1, Prefabs.Barrack2 },
            "BaseWP", b, "Random12", r12, "Random23", r23, "SpawnRadius", 0f);
        return go.transform;
    }

    static Transform Spring(Transform map, Vector3 pos, bool isHealth)
    {
        GameObject go = Obj("Spring", map, pos);
        Prefabs.MakeZone("Zone", go.transform, 1.5f);
        Obj("Water", go.transform).AddComponent<ParticleSystem>();
        Add<AStream>(go, "IsHealth", isHealth, "Time_Recovery", 1, "RecoveryAmount", 5);
        return go.transform;
    }

    /// <summary>A neutral camp; unitBounds[i] holds the least and one past the most units of pawn i.</summary>
    static void Neutral(Transform map, Vector3 pos, params Vector3[] unitBounds)
    {
        GameObject go = Obj("NeutralCamp", map, pos);
        // A camp gets the same research, upgrade and formation components as
        // Prefabs.MakeController adds, but no ScoreComponent.
        go.AddComponent<ReasearchComponent>();
        go.AddComponent<UpgradeComponent>();
        go.AddComponent<FormationComponent>();
        // The camp starts with no units and hero ID -1. It patrols three points: the camp, 3 units
        // toward +x and 3 units toward -z. Regeneration waits between 5 and 8.
        AINeutral camp = Add<AINeutral>(go, "isAINeutral", true, "isAIContrll", true, "initializeUnits", new int[0], "initializeHeroID", -1,
            "AllMaxMins", unitBounds,
            "AllFmts", new[] { EFORMATION.NORMAL, EFORMATION.CIRCLE, EFORMATION.SQUARE },
            "PatrolPaths", new[] { pos, pos + new Vector3(3f, 0f, 0f), pos + new Vector3(0f, 0f, -3f) },
            "RegenMinTime", 5f, "RegenMaxTime", 8f);
        // Gives the camp the same two detectors as a controller.
        Prefabs.AddTriggers(go, camp);
    }

    /// <summary>Trees, kept off the spawn points and off the colliders of keepClear's children.</summary>
    static void Trees(Transform map, List<SpawnPoint> points, List<Transform> keepClear)
    {
        GameObject go = Obj("Trees", map);
        Transform area = Obj("Area", go.transform).transform;
        // The area is scaled to 36 by 36 around the Trees object, so with Map at the origin it
        // spans -18 to 18 on x and z.
        area.localScale = new Vector3(36f, 1f, 36f);
        // Twelve trees, spaced by a SpawnSpan of 3, placed away from the keepClear sets and the
        // spawn points.
        Add<TreeClusterBuilder>(go, "PrefabObjects", new[] { Prefabs.Tree }, "WorldAreas", new List<Transform> { area },
            "IgnoreSetGOs", keepClear, "IgnorePointGOs", points, "TotalSpawnedUnits", 12, "SpawnSpan", 3f);
    }
    #endregion
}
