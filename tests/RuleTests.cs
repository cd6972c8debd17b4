/*
 * Checks the game rules beneath the larger jobs: formation slots, gesture recognition, research
 * cards, experience, damage, research stat bonuses, wave and spawn choices, the messenger, the
 * data tables and pathfinding. Most tests start a scene with Play and read units through the
 * Harness. The Call helper reaches non-public methods by reflection. Static state such as the
 * Messenger listeners and the Singleton tables is cleared or loaded inside the test that uses it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : Harness
{
    /// <summary>
    /// Looks up an instance method by name, public or non-public, and invokes it. An unknown name
    /// makes GetMethod return null, so the Invoke throws. Overloads with the same name make
    /// GetMethod throw.
    /// </summary>
    static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
    }

    [Fact]
    public void EveryFormationGivesEachMemberItsOwnSlotAroundTheDestination()
    {
        Play(Scenes.FreeAll);
        Player.UpgradeComp.AddLevels(5);
        for (int i = 0; i < 4; ++i) Player.AddSoldier(Prefabs.MARINE);
        Vector3 dest = Player.Location + new Vector3(1f, 0f, 1f);
        // Every formation except GESTURE must put each member within 10 units of the destination
        // and keep any two members more than 0.2 apart.
        foreach (EFORMATION f in System.Enum.GetValues(typeof(EFORMATION)).Cast<EFORMATION>().Where(f => f != EFORMATION.GESTURE))
        {
            Player.SetFormation(f, false);
            Player.ForceToPosition(dest);
            List<Vector3> slots = Units(Player).Select(u => u.Location).ToList();
            for (int a = 0; a < slots.Count; ++a)
            {
                Assert.True((slots[a] - dest).Size2D() < 10f, f + " slot " + a + " at " + slots[a]);
                for (int b = a + 1; b < slots.Count; ++b)
                    Assert.True((slots[a] - slots[b]).Size2D() > 0.2f, f + " puts " + a + " and " + b + " on one spot");
            }
        }
        Player.SetFormation(EFORMATION.LEAPFROG, false);
        // In LEAPFROG, the third unit is killed and a recruit takes its place. Each resulting
        // position must match only itself, so the recruit gets a free slot instead of sharing one.
        Units(Player)[2].TakeDamage(10000, null, Vector3.zero, Vector3.zero);
        Player.AddSoldier(Prefabs.MARINE);
        Player.ForceToPosition(dest);
        List<Vector3> after = Units(Player).Select(u => u.Location).ToList();
        Assert.All(after, p => Assert.Single(after, q => (q - p).Size2D() < 0.2f));

        // NORMAL is a column behind the destination, agent i at 0.6*i along Vector3.back, give or
        // take 0.7. Agent 3, for example, sits near dest plus (0, 0, -1.8).
        Player.SetFormation(EFORMATION.NORMAL, false);
        Player.ForceToPosition(dest);
        TacticalGroup g = Player.TeamGroup;
        for (int i = 0; i < g.AgentCount; ++i)
            Assert.True((g.TeamAgents[i].Location - (dest + Vector3.back * 0.6f * i)).Size2D() < 0.7f);
    }

    [Fact]
    public void EveryLibraryShapeIsRecognisedAtAnySizeAndPlaceAndAStraightStrokeIsNot()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The library loads under fr-FR, where the comma is the decimal separator, so its parsing
        // must not depend on the current culture. The culture is restored before the test parses
        // the file itself.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        Gesture_Library lib = new Gesture_Library();
        lib.LoadLibrary();
        CultureInfo.CurrentCulture = culture;
        Assert.Equal(12, lib.Library.Count);
        // Reads the same resource file, skipping the header row. Column 0 is the expected ID and
        // column 2 holds x_y points separated by '|'.
        string[] rows = System.IO.File.ReadAllLines(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", "GesturesLibrary.txt")).Skip(1).ToArray();
        foreach (string row in rows)
        {
            string[] cols = row.Split(',');
            List<Vector2> drawn = cols[2].Split('|').Select(p => p.Split('_'))
                .Select(p => new Vector2(3f * float.Parse(p[0]) + 7f, 3f * float.Parse(p[1]) - 2f)).ToList();
            Gesture_Recognize g = new Gesture_Recognize(drawn, -1, string.Empty);
            g.Normalize();
            Assert.Equal(int.Parse(cols[0]), g.Recognize(lib, false).ID);
        }
        // A nearly straight stroke of three points must match nothing, which shows as a negative
        // ID.
        Gesture_Recognize line = new Gesture_Recognize(new List<Vector2> { new Vector2(0f, 0f), new Vector2(4f, 0.3f), new Vector2(8f, 0.6f) }, -1, string.Empty);
        line.Normalize();
        Assert.True(line.Recognize(lib, false).ID < 0);
    }

    [Fact]
    public void TheResearchModifierOffersThreeDistinctCardsUnlocksConversionsByLevelAndChainsFollowUps()
    {
        Singleton<TReasearch_DataTable>.Instance.LoadAllTable();
        TReasearch_Modifier m = new TReasearch_Modifier();
        m.BuildAllPropertys(string.Empty);
        List<int> levelOne = Singleton<TReasearch_DataTable>.Instance.PercentsTable[0].Percents;
        // Building draws three distinct cards, all from the level-one percents row. No base
        // property is unlocked yet.
        Assert.Equal(3, m.AllUplvlMap.Distinct().Count());
        Assert.All(m.AllUplvlMap, id => Assert.Contains(id, levelOne));
        Assert.Empty(m.AllBaseProps);

        // Unlocking level 2 adds 30 to the base properties and 15 to the upgrade properties.
        // Unlocking it again adds nothing, so only one base property remains.
        m.UnlockUseLevel(2);
        Assert.Contains(30, m.AllBaseProps);
        Assert.Equal(new[] { 15 }, m.AllUpProps);
        m.UnlockUseLevel(2);
        Assert.Single(m.AllBaseProps);
        m.ApplyShuffle(2);
        Assert.Contains(30, m.AllUplvlMap);

        // Cards are set by hand. Taking card 8 from slot 0 drops its remaining count to 0 and
        // appends 9 after 15, as a follow-up. Taking 15 leaves its count at 3.
        m.AllUplvlMap[0] = 8;
        m.AllUplvlMap[1] = 15;
        m.TryRemove(0, 8);
        Assert.Equal(0, m.AllProps[8].Count);
        Assert.Equal(new[] { 15, 9 }, m.AllUpProps);
        m.TryRemove(0, 15);
        Assert.Equal(3, m.AllProps[15].Count);
    }

    [Fact]
    public void ExperienceLevelsUpByTheTableAcrossSeveralLevelsAndStopsAtTheCap()
    {
        GameObject go = new GameObject("Upgrade");
        UpgradeComponent up = go.AddComponent<UpgradeComponent>();
        // Respawn resets the component before experience is added.
        up.Respawn();
        List<(int, int)> gained = new List<(int, int)>();
        up.OnNotify_UpgradeLevel += (c, o, n) => gained.Add((o, n));
        up.AddExprs(4f);
        Assert.Equal(1, up.CurrentLevel);
        // A single gain of 11 crosses two levels and leaves 2 experience. The event fires once,
        // with old level 1 and new level 3, and the earlier gain of 4 raised no event.
        up.AddExprs(5f + 8f + 2f - 4f);
        Assert.Equal(3, up.CurrentLevel);
        Assert.Equal(2, up.CurrentExper);
        Assert.Equal((1, 3), gained.Single());
        // With the cap at 5, adding ten levels stops at 5. Further experience neither raises the
        // level nor changes the stored 2.
        up.MaxLevel = 5;
        up.AddLevels(10);
        Assert.Equal(5, up.CurrentLevel);
        Assert.True(up.IsUpperLimit);
        up.AddExprs(1000f);
        Assert.Equal(5, up.CurrentLevel);
        Assert.Equal(2, up.CurrentExper);
    }

    [Fact]
    public void ShieldAbsorbsSmallHitsArmourAndResearchReduceTheRestAndExplosionsFallOffWithDistance()
    {
        Play(Scenes.FreeAll);
        AAgent marine = Units(Player).First(u => !u.IsHero);
        Player.ReasearchComp.ModifyReasearch(EREASEARCH_UPGRADE.SOLDIER_SHIELDUP);
        Player.ReasearchComp.ModifyReasearch(EREASEARCH_UPGRADE.SOLDIER_ARMORUP);
        // Respawn comes after the research so the marine's stats include it. A hit of 2 is fully
        // absorbed, and a hit of 10 costs 8 health.
        marine.Respawn();
        marine.TakeDamage(2, null, Vector3.zero, Vector3.zero);
        Assert.Equal(marine.MaxHealth, marine.Health);
        marine.TakeDamage(10, null, Vector3.zero, Vector3.zero);
        Assert.Equal(marine.MaxHealth - 8, marine.Health);

        AIRobot robot = Object.FindObjectsOfType<AIRobot>().First(r => 0 < r.TeamAgentCount);
        List<AAgent> foes = Units(robot).Where(u => !u.IsHero).Take(2).ToList();
        // Two non-hero foes stand 0.5 and 2.5 from the blast point, both inside the 4-unit radius.
        Vector3 blast = new Vector3(30f, 0.5f, 30f);
        foes[0].Location = blast + new Vector3(0.5f, 0f, 0f);
        foes[1].Location = blast + new Vector3(2.5f, 0f, 0f);
        int[] before = foes.Select(f => f.Health).ToArray();
        GameObject shell = MonoSingleton<FactoryProjectiles>.Instance.CreateProjectile(Prefabs.Shell, blast, Quaternion.identity);
        Projectile p = shell.GetComponent<Projectile>();
        p.TRACE_BULLET = Build.TRACE_BULLET;
        p.HitDamage = 40f;
        p.HitRadius = 4f;
        p.ExplosiveFactor = 1f;
        p.bShouldExplode = true;
        p.ProcessIgnoreCollisions(shell.GetComponent<Collider>());
        // The out-of-range path is called directly, so the shell explodes where it was created.
        p.ProcessOutOfRange();
        int near = before[0] - foes[0].Health, far = before[1] - foes[1].Health;
        // The nearer foe must lose more health, and the farther one must still lose some.
        Assert.True(near > far && far > 0, "near " + near + ", far " + far);
    }

    [Fact]
    public void AMachinesHealthResearchReplacesTheMarinesAndAddsToTheSoldiers()
    {
        Play(Scenes.FreeAll);
        ReasearchComponent r = Player.ReasearchComp;
        r.ModifyReasearch(EREASEARCH_UPGRADE.SOLDIER_HPUP);
        r.ModifyReasearch(EREASEARCH_UPGRADE.MARINE_HP);
        r.ModifyReasearch(EREASEARCH_UPGRADE.MACHINE_HP);
        Player.AddSoldier(Prefabs.MACHINE);
        Assert.True(0 < r.MarineUpHP);
        // The machine's maximum health is 150 plus the soldier and machine bonuses. The marine
        // bonus is above zero but is not counted.
        Assert.Equal(150 + r.SoldierHPUP + r.MachineUpHP, Units(Player).OfType<AST_Machine>().Single().MaxHealth);
    }

    [Fact]
    public void TheFirebatChanceResearchTurnsSomeRecruitsIntoFirebats()
    {
        Play(Scenes.FreeAll);
        Player.ReasearchComp.ModifyReasearch(EREASEARCH_UPGRADE.FIREBAT_CHANCE);
        // At least one of ten recruits must come out as a firebat.
        for (int i = 0; i < 10; ++i) Player.RecruitSoldier(Player.Location, 0);
        Assert.Contains(Units(Player), u => u is AST_Firebat);
    }

    [Fact]
    public void TdGivesEachWaveItsFormationByWaveNumber()
    {
        Play(Scenes.TD);
        GameMode_TD td = Object.FindObjectOfType<GameMode_TD>();
        EFORMATION[][] allowed =
        {
            new[] { EFORMATION.NORMAL }, new[] { EFORMATION.SCATTER, EFORMATION.RIBBON },
            new[] { EFORMATION.SQUARE, EFORMATION.WEDGE, EFORMATION.V }, new[] { EFORMATION.CIRCLE, EFORMATION.ARC, EFORMATION.ARC2 },
            new[] { EFORMATION.GRID, EFORMATION.LEAPFROG, EFORMATION.DIAMOND, EFORMATION.TRIANGLE },
        };
        // Each entry is the first wave number of a band, and each band allows only its own row of
        // formations. Each spawn call must add exactly one robot.
        int[] firstWave = { 0, 2, 5, 9, 14 };
        for (int band = 0; band < firstWave.Length; ++band)
        {
            int before = Object.FindObjectsOfType<AIRobot>().Length;
            Call(td, "doSpawnAction", firstWave[band]);
            AIRobot wave = Object.FindObjectsOfType<AIRobot>().Last();
            Assert.Equal(before + 1, Object.FindObjectsOfType<AIRobot>().Length);
            Assert.Contains(wave.FormationComp.tfCurrent, allowed[band]);
        }
    }

    [Fact]
    public void FreeAllSpawnsATeamAtItsOwnPointElseRoundRobinKeepingBotsOffThePlayersPoint()
    {
        Play(Scenes.FreeAll);
        GameMode_FreeAll mode = Object.FindObjectOfType<GameMode_FreeAll>();
        SpawnPoint[] all = Object.FindObjectsOfType<SpawnPoint>();
        all[2].TeamID = 7;
        // A team that owns a spawn point is given that point.
        Assert.Same(all[2], Call(mode, "getSpawnPoint", 7, false));
        foreach (SpawnPoint sp in all) sp.TeamID = -1;
        // With all team IDs cleared, the player claims a point. Bots then cycle through twice the
        // number of points and must never be given that one.
        SpawnPoint mine = (SpawnPoint)Call(mode, "getSpawnPoint", 1, true);
        for (int i = 0; i < 2 * all.Length; ++i)
        {
            Assert.NotSame(mine, Call(mode, "getSpawnPoint", 9, false));
        }
    }

    [Fact]
    public void TheMessengerBroadcastsAtOnceWithItsArgumentsUntilAllListenersAreRemoved()
    {
        List<string> heard = new List<string>();
        // Listeners are static, so they are cleared before and after the test.
        Messenger.RemoveAllListener();
        Messenger.AddListener(MessageTypes.GameStart, () => heard.Add("start"));
        Messenger<int, int>.AddListener(MessageTypes.GameOver, (a, b) => heard.Add("over " + a + " " + b));
        Messenger.Broadcast(MessageTypes.GameStart);
        Assert.Equal(new[] { "start" }, heard);
        Messenger<int, int>.Broadcast(MessageTypes.GameOver, 3, 4);
        Assert.Equal("over 3 4", heard.Last());
        // A message with no listener changes nothing. After all listeners are removed, later
        // broadcasts add nothing either, so the count stays at 2.
        Messenger.Broadcast(MessageTypes.GameRestart);
        Messenger.RemoveAllListener();
        Messenger.Broadcast(MessageTypes.GameStart);
        Messenger<int, int>.Broadcast(MessageTypes.GameOver, 1, 1);
        Assert.Equal(2, heard.Count);
    }

    [Fact]
    public void TheTablesHoldNoBlankRowsThatTheParsersWouldKeep()
    {
        // Forty-one random AI names must be non-blank. Every level up to MAX_LEVELS needs positive
        // experience, and each percents row needs more than three distinct IDs.
        string first = Singleton<DataTable>.Instance.RandomAIName();
        for (int i = 0; i < 40; ++i) Assert.False(string.IsNullOrWhiteSpace(Singleton<DataTable>.Instance.RandomAIName()));
        Assert.False(string.IsNullOrWhiteSpace(first));
        for (int level = 1; level <= GlobalConst.MAX_LEVELS; ++level) Assert.True(0 < Singleton<DataTable>.Instance.GetLevelExper(level), "level " + level);
        Singleton<TReasearch_DataTable>.Instance.LoadAllTable();
        Assert.All(Singleton<TReasearch_DataTable>.Instance.PercentsTable, row => Assert.True(3 < row.Percents.Distinct().Count()));
    }

    [Fact]
    public void AiPathsGoAroundWorldGeometryAndFailIntoIt()
    {
        Play(Scenes.Capture);
        // A wall 6 units long on z sits between the two points and is marked as world geometry.
        // The precache is loaded after the wall exists.
        GameObject wall = new GameObject("Wall");
        wall.transform.position = new Vector3(20f, 0.5f, 20f);
        wall.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 6f);
        wall.AddComponent<AObstacle>().IsWorldGeometry = true;
        NavigationManager nav = NavigationManager.Instance;
        nav.LoadPrecache();
        Vector3 from = new Vector3(17f, 0.5f, 20f), to = new Vector3(23f, 0.5f, 20f);
        // The path around the wall has more than one point and ends exactly at the target. Each
        // segment, starting from the origin, must be clear.
        List<Vector3> path = nav.FindBestPath(from, to);
        Assert.True(1 < path.Count);
        Assert.Equal(to, path.Last());
        Vector3 at = from;
        foreach (Vector3 p in path) { Assert.True(nav.IsSegmentClear(at, p)); at = p; }
        // A goal inside the wall gives no path, while an open straight line gives a single
        // waypoint.
        Assert.Null(nav.FindBestPath(from, new Vector3(20f, 0.5f, 20f)));
        Assert.Single(nav.FindBestPath(from, new Vector3(17f, 0.5f, 25f)));
    }
}
