/*
 * Exercises the FreeAll map end to end through Harness. Each test enters the map from the menu
 * with Play. It then acts as a player would, with Tap, Drag and Click, or calls game methods
 * directly to deal damage or grant experience. It advances the engine with Run, RunUntil or
 * EngineHost.Step and checks game state, HUD texts and the Commands show output. The Harness
 * constructor resets the engine, points PlayerPrefs at a new folder and seeds the random numbers
 * with 7, so no state carries from one test to the next. Each test ends with NoErrors, so any
 * error the host recorded during the run fails it.
 */
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The player's jobs on the FreeAll map, each through the scene that the host builds.</summary>
public class FreeAllTests : Harness
{
    [Fact]
    public void TheLevelStartsWithTheSquadAtASpawnPointTheCameraFollowingAndTheHud()
    {
        Play(Scenes.FreeAll);
        SpawnPoint[] points = Object.FindObjectsOfType<SpawnPoint>();
        IEnumerable<AIController> teams = Object.FindObjectsOfType<AIController>().Where(c => !c.IsNeutralControll);
        // Maps each non-neutral controller to the spawn point nearest it by Size2D and counts the
        // distinct points, so five squads must each start at a point of their own.
        Assert.Equal(5, teams.Select(c => points.OrderBy(sp => (sp.GetSpawnPos() - c.Location).Size2D()).First()).Distinct().Count());
        // The squad count, hero position and camera checks below are made only after two seconds
        // of play.
        Run(2f);
        Assert.Equal(5, Player.TeamAgentCount);
        Vector3 hero = Hero(Player).Location;
        Assert.Contains(Object.FindObjectsOfType<SpawnPoint>(), sp => (sp.GetSpawnPos() - hero).magnitude < 0.5f);
        Vector3 cam = Camera.main.transform.position, center = Player.TeamCenter.position;
        // Compares only x and z, so the camera's height does not count; the camera must sit within
        // half a unit over TeamCenter.
        Assert.True(new Vector2(cam.x - center.x, cam.z - center.z).magnitude < 0.5f);
        Assert.Equal("0", Text("HUDScore", "Score"));
        Assert.Equal("LV: 1", Text("HUDLevel", "Level"));
        Assert.Equal(0f, GameObject.Find("Exper").GetComponent<Slider>().value);
        // Squad size over troop limit: five units out of 15 at level one.
        Assert.Equal("5 / 15", Text("HUDLevel", "Troops"));
        Assert.True(Object.FindObjectsOfType<AIRobot>().Length >= 4);
        NoErrors();
    }

    [Fact]
    public void ATapOnTheFloorMovesTheSquadIntoFormationThereAndPlaysTheIndicator()
    {
        Play(Scenes.FreeAll);
        Vector3 dest = Player.Location + new Vector3(3f, 0f, 3f);
        Tap(dest);
        HUDIndicator indicator = Object.FindObjectOfType<HUDIndicator>();
        // Checked right after the tap with no frame run: the indicator must already stand within
        // 0.2 of the tapped ground point.
        Assert.True((indicator.transform.position - dest).magnitude < 0.2f);
        Run(0.2f);
        SpriteRenderer ring = indicator.GetComponentInChildren<SpriteRenderer>();
        // Two tenths of a second later the ring's alpha must be strictly between 0 and 1, so it is
        // partly faded but not gone.
        Assert.True(ring.color.a < 1f && ring.color.a > 0f, "the indicator does not fade: " + ring.color);
        Run(5f);
        // After five seconds every unit must be within 2.5 of the tap in the ground plane and the
        // leader within 0.3, so the leader takes the tap point and the others form around it.
        Assert.All(Units(Player), u => Assert.True((u.Location - dest).Size2D() < 2.5f, u.name + " at " + u.Location));
        Assert.True((Player.TeamGroup.TeamLeader.Location - dest).Size2D() < 0.3f, "leader at " + Player.TeamGroup.TeamLeader.Location);
        NoErrors();
    }

    [Fact]
    public void ADrawnSquareSetsTheSquareFormationAndAnUnknownStrokeLinesTheSquadUp()
    {
        Play(Scenes.FreeAll);
        Vector3 c = Player.Location;
        // Strokes the four corners of a 4-by-4 square around the squad and closes back on the
        // first corner.
        Drag(c + new Vector3(-2f, 0f, 2f), c + new Vector3(2f, 0f, 2f), c + new Vector3(2f, 0f, -2f), c + new Vector3(-2f, 0f, -2f), c + new Vector3(-2f, 0f, 2f));
        Assert.Equal(EFORMATION.SQUARE, Player.FormationComp.tfCurrent);

        Vector3 from = c + new Vector3(-3f, 0f, 1f), to = c + new Vector3(3f, 0f, 1.5f);
        // A three-point stroke from (-3, 1) to (3, 1.5) relative to the squad matches no known
        // shape, so the formation must fall back to GESTURE.
        Drag(from, Vector3.Lerp(from, to, 0.5f), to);
        Assert.Equal(EFORMATION.GESTURE, Player.FormationComp.tfCurrent);
        // Reads TF_Gesture's private destinationOffset list by reflection, one entry per slot.
        List<Vector3> slots = (List<Vector3>)typeof(TF_Gesture).GetField("destinationOffset", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Player.FormationComp.tacticalFormation);
        for (int k = 0; k < slots.Count; ++k)
            Assert.True(Mathf.Abs(slots[k].Size2D() - k * (to - from).Size2D() / (slots.Count - 1)) < 0.01f, "slot " + k + " at " + slots[k].Size2D() + " along the stroke");
        // Six seconds are given for the squad to walk onto the line.
        Run(6f);
        Vector3 d = (to - from).normalized;
        List<float> along = new List<float>();
        foreach (AAgent u in Units(Player))
        {
            Vector3 p = u.Location - from;
            // Removes p's component along the stroke direction d and keeps the perpendicular rest.
            // A unit 3 along x and 1 along z from the start is about 0.75 off the stroke.
            float off = (p - d * Vector3.Dot(p, d)).Size2D();
            Assert.True(off < 1.3f, u.name + " is " + off + " off the stroke at " + u.Location);
            along.Add(Vector3.Dot(p, d));
        }
        // Positions along the stroke must span more than 2, so the units spread out rather than
        // bunch at one point.
        Assert.True(along.Max() - along.Min() > 2f, "spread " + (along.Max() - along.Min()));
        NoErrors();
    }
}

public class FreeAllCombatTests : Harness
{
    /// <summary>
    /// Looked up anew on each access, giving the first AINeutral the scene search returns.
    /// </summary>
    static AINeutral Camp { get { return Object.FindObjectOfType<AINeutral>(); } }

    [Fact]
    public void SoldiersFindEnemiesInRangeChaseAimAndShootProjectilesAndFlamesThatHurt()
    {
        Play(Scenes.FreeAll);
        Player.AddSoldier(Prefabs.FIREBAT);
        bool sawProjectile = false, hurt = false, burnt = false;
        // Only units in the camp when this line runs get the handler; burnt turns true once any of
        // them takes damage from an AST_Firebat.
        foreach (AAgent u in Units(Camp)) u.OnNotify_TakeDamage += (target, by, amount, at, push) => burnt |= by is AST_Firebat;
        Tap(Camp.Location);
        // Runs up to 750 engine steps and stops early once a projectile, a wound and a flame hit
        // have all been seen.
        for (int i = 0; i < 750 && !(hurt && sawProjectile && burnt); ++i)
        {
            EngineHost.Step();
            // Counts only projectiles whose Instigator is an agent under the player's control, not
            // the camp's own shots.
            sawProjectile |= Object.FindObjectsOfType<Projectile>().Any(p => p.Instigator is AAgent && ((AAgent)p.Instigator).Controller == Player);
            // A camp down to fewer than two agents counts as hurt too, so kills count as well as
            // wounds.
            hurt = Units(Camp).Any(u => u.Health < u.MaxHealth) || Camp.TeamAgentCount < 2;
        }
        Assert.True(sawProjectile, "no projectile of the player's flew");
        Assert.True(hurt, "the camp took no damage");
        Assert.True(burnt, "no flame hurt the camp");
        NoErrors();
    }

    [Fact]
    public void AFoeInsideFireRangeButOutsideTheFiringBandIsChasedAndShot()
    {
        Play(Scenes.FreeAll);
        AAgent foe = Units(Camp).First(u => u.GetType() == typeof(AST_Marine));
        // Leaves the chosen camp marine and the player's hero as the only ones alive on the two
        // sides, so the hit on the foe must come from the hero.
        foreach (AAgent u in Units(Camp).Where(u => u != foe).Concat(Units(Player).Where(u => !u.IsHero))) u.TakeDamage(10000, null, Vector3.zero, Vector3.zero);
        // Puts the squad 2.8 along x from the foe and waits up to five seconds for the foe to lose
        // health.
        Player.ForceToPosition(foe.Location + new Vector3(2.8f, 0f, 0f));
        Assert.True(RunUntil(5f, () => foe.Health < foe.MaxHealth), "two rifles 0.7 ranges apart stood without firing");
        NoErrors();
    }
}

public class FreeAllRoundTests : Harness
{
    /// <summary>
    /// Re-evaluated on each access to give the first robot that still has agents, so after one
    /// robot's squad dies the next access can give another robot.
    /// </summary>
    static AIRobot Robot { get { return Object.FindObjectsOfType<AIRobot>().First(r => 0 < r.TeamAgentCount); } }

    [Fact]
    public void DamagePassesShieldAndArmourShowsOnTheBarAndTheHerosDeathEndsTheSquadAndFollow()
    {
        Play(Scenes.FreeAll);
        AAgent marine = Units(Player).First(u => !u.IsHero);
        marine.TakeDamage(10, null, Vector3.zero, Vector3.zero);
        // Each 10-point hit costs nine health here, 91 and then 82, so part of each hit is
        // absorbed before it reaches health.
        Assert.Equal(91, marine.Health);
        marine.TakeDamage(10, null, Vector3.zero, Vector3.zero);
        Assert.Equal(82, marine.Health);
        Slider bar = marine.GetComponentInChildren<Slider>();
        // The bar holds raw health, not a fraction: its value equals the 82 left.
        Assert.Equal(82f, bar.value);
        Assert.Equal(Color.green, bar.GetComponentInChildren<Image>().color);
        marine.TakeDamage(50, null, Vector3.zero, Vector3.zero);
        // After a further 50-point hit the fill image turns from green to red.
        Assert.Equal(Color.red, bar.GetComponentInChildren<Image>().color);

        // The hero's death empties the player's whole squad at once. One second later the camera
        // must have stopped following, turned grey and zoomed out past an orthographic size of 7.
        Hero(Player).TakeDamage(10000, Hero(Robot).gameObject, Vector3.zero, Vector3.zero);
        Assert.Equal(0, Player.TeamAgentCount);
        Run(1f);
        Camera cam = Camera.main;
        Assert.False(cam.GetComponent<SmoothFollow2D>().enabled);
        Assert.True(cam.GetComponent<Grayscale>().enabled);
        Assert.True(cam.orthographicSize > 7f);
        NoErrors();
    }

    [Fact]
    public void KillsGiveExperienceAndScoreAndLevelsRiseByTheTable()
    {
        Play(Scenes.FreeAll);
        AAgent killer = Hero(Player);
        AIRobot robot = Robot;
        // A kill of a robot's non-hero credited to the player's hero must be worth 10 score and
        // one of the five points that level two needs.
        Units(robot).First(u => !u.IsHero).TakeDamage(10000, killer.gameObject, Vector3.zero, Vector3.zero);
        Assert.Equal("10", Text("HUDScore", "Score"));
        Assert.Equal(1f / 5f, Object.FindObjectOfType<HUDLevelRegions>().GetComponentInChildren<Slider>().value, 3);

        // Computed before the hero dies, because that kill drops the robot's TeamAgentCount to
        // zero. The loop replays the level table: the first level needs 5 and each next one 3
        // more. Example: a level-2 robot with five agents left gives 1 + 10 + 4 = 15. Then 15 - 5
        // = 10 reaches level 2, 10 - 8 = 2 reaches level 3, and 2 is below 11, so the result is
        // level 3 with 2 left over.
        int exper = 1 + 5 * robot.CurrentLevel + (robot.TeamAgentCount - 1), level = 1;
        for (int need = 5; exper >= need; need += 3) { exper -= need; level++; }
        Hero(robot).TakeDamage(10000, killer.gameObject, Vector3.zero, Vector3.zero);
        Assert.Equal(level, Player.CurrentLevel);
        Assert.Equal("LV: " + level, Text("HUDLevel", "Level"));
        Assert.Equal(exper, Player.UpgradeComp.CurrentExper);
        NoErrors();
    }

    [Fact]
    public void EachLevelGainedOffersThreeCardsAPickAppliesItAndEveryFifthLevelGivesTroops()
    {
        Play(Scenes.FreeAll);
        // Five points are exactly what level two needs, so exactly one level is gained.
        Player.UpgradeComp.AddExprs(5f);
        Assert.Equal(2, Player.CurrentLevel);
        Run(0.5f);
        Assert.True(Shown("HUDResearch"));
        // Copies the offered research ids before the pick can change the offer.
        int[] offered = (int[])Player.ReasearchComp.Modifier.AllUplvlMap.Clone();
        for (int i = 0; i < 3; ++i)
        {
            Assert.True(Shown("Card" + i));
            // Each card's Icon must show the sprite named by the table's ICON for its offered id;
            // Text returns the sprite name when the match is an Image.
            string icon = Singleton<TReasearch_DataTable>.Instance.PropsTable[offered[i]].ICON;
            Assert.Equal(icon, Text("Card" + i, "Icon"));
        }
        float before = Player.ReasearchComp.Value((EREASEARCH_UPGRADE)offered[0]);
        Click("Card0");
        Assert.True(Player.ReasearchComp.Value((EREASEARCH_UPGRADE)offered[0]) > before);
        // The research panel must be gone 1.5 seconds after the pick.
        Run(1.5f);
        Assert.False(Shown("HUDResearch"));

        // Three levels take the player from 2 to 5, and level 5 raises the troop limit from 15 to
        // 25; the HUD shows this after a short run.
        Player.UpgradeComp.AddLevels(3);
        Assert.Equal(25, Player.ReasearchComp.TroopsUpperLimit);
        Run(0.1f);
        Assert.Equal("5 / 25", Text("HUDLevel", "Troops"));
        NoErrors();
    }

    [Fact]
    public void AConversionPickedOnceTurnsMarinesIntoAFirebatAndIsOfferedNoMore()
    {
        Play(Scenes.FreeAll);
        // Reaches level two and spends that offer on the first card, so the next level raises a
        // fresh offer.
        Player.UpgradeComp.AddExprs(5f);
        Run(0.5f);
        Click("Card0");
        Run(1.5f);
        Player.UpgradeComp.AddLevels(1);
        Run(0.5f);
        TReasearch_Modifier m = Player.ReasearchComp.Modifier;
        // Finds which card, if any, offers research id 30, the conversion this test picks.
        int card = System.Array.IndexOf(m.AllUplvlMap, 30);
        Assert.True(0 <= card, "the conversion is not offered");
        Click("Card" + card);
        // Exactly one Firebat must appear, and id 30 must have no props left and no longer be
        // offered.
        Assert.Single(Units(Player).OfType<AST_Firebat>());
        Assert.Equal(0, m.AllProps[30].Count);
        Assert.DoesNotContain(30, m.AllUplvlMap);
        NoErrors();
    }

    [Fact]
    public void KeyOneGivesThePlayerFiveLevels()
    {
        Play(Scenes.FreeAll);
        EngineHost.PressKey(KeyCode.Alpha1);
        // One step after the key press the player must be at level 6, five above the starting
        // level 1.
        EngineHost.Step();
        Assert.Equal(6, Player.CurrentLevel);
        Assert.Equal("LV: 6", Text("HUDLevel", "Level"));
    }

    [Fact]
    public void GameOverShowsScoreKillsRecordAndStarsAndItsButtonsReplayGoHomeAndRate()
    {
        Play(Scenes.FreeAll);
        // The only kill credited to the player, because the player's hero is the damager.
        Units(Robot).First(u => !u.IsHero).TakeDamage(10000, Hero(Player).gameObject, Vector3.zero, Vector3.zero);
        // Captured before its hero dies, because Robot skips robots with no agents left.
        AIRobot fallen = Robot;
        // A null damager credits no one, so Killed stays at 1.
        Hero(fallen).TakeDamage(10000, null, Vector3.zero, Vector3.zero);
        // The 10 score from the kill plus 6490 makes the 6500 the panel must show.
        Player.ScoreComp.AddScore(6490);
        Hero(Player).TakeDamage(10000, null, Vector3.zero, Vector3.zero);
        Run(1f);
        Assert.True(Shown("PanelOver"));
        Assert.Equal("6500", Text("PanelOver", "Score"));
        Assert.Equal("1", Text("PanelOver", "Killed"));
        // Two of three stars at 6500, and a new record because this test's fresh PlayerPrefs hold
        // no best score yet.
        Assert.True(Shown("NewRecord") && Shown("Star1") && Shown("Star2") && !Shown("Star3"));
        string screen = ShowScreen();
        Assert.Contains("stars PanelOver: 2", screen);
        Assert.Contains("new record PanelOver", screen);
        Assert.Equal(2, PlayerPrefs.GetInt(Scenes.FreeAll + "_Stars"));
        Assert.Equal(6500, PlayerPrefs.GetInt(Scenes.FreeAll + "_BestScore"));

        Click("BtnRating");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.privifen.shooter", Log.ToString());
        // Replay must restore a five-unit squad with zero score and bring back, within six
        // seconds, the robot that fell before it.
        Click("BtnReplay");
        Run(1f);
        Assert.False(Shown("PanelOver"));
        Assert.Equal(5, Player.TeamAgentCount);
        Assert.Equal("0", Text("HUDScore", "Score"));
        Assert.True(RunUntil(6f, () => 0 < fallen.TeamAgentCount), "a robot that fell before the replay never came back");

        // A second game over at a lower score must show no new record, since the stored best is
        // still 6500.
        Hero(Player).TakeDamage(10000, null, Vector3.zero, Vector3.zero);
        Run(1f);
        Assert.False(Shown("NewRecord"));
        Assert.DoesNotContain("new record", ShowScreen());
        Click("BtnHome");
        // Two steps are run after the home button before the active scene is checked.
        EngineHost.Step();
        EngineHost.Step();
        Assert.Equal("MenuScene", EngineHost.ActiveScene);
        NoErrors();
    }
}

public class FreeAllMapTests : Harness
{
    [Fact]
    public void AHeroCapturesItsSpawnPointABarrackThatRecruitsAndASpringThatHeals()
    {
        Play(Scenes.FreeAll);
        // The spawn point nearest the squad is its home, and it must be captured for team 1 within
        // four seconds.
        SpawnPoint home = Object.FindObjectsOfType<SpawnPoint>().OrderBy(sp => (sp.GetSpawnPos() - Player.Location).Size2D()).First();
        Assert.True(RunUntil(4f, () => 1 == home.TeamID));
        Assert.True(RunUntil(1f, () => ShowScreen().Contains("spawn point " + home.name + " at " + home.transform.position + ": team 1")));
        // A robot's hero is dropped onto the player's hero for half a second and then killed.
        // Three seconds later the detect-forces image must still show the player's team colour, so
        // the short visit did not take the point.
        AAgent intruder = Hero(Object.FindObjectsOfType<AIRobot>().First(r => 0 < r.TeamAgentCount));
        intruder.Location = Hero(Player).Location;
        Run(0.5f);
        intruder.TakeDamage(10000, null, Vector3.zero, Vector3.zero);
        Run(3f);
        Assert.Equal(Player.TeamColor, home.GetComponentInChildren<Trigger_DetectForces>().GetComponentInChildren<Image>(true).color);

        List<Vector3> zones = Object.FindObjectsOfType<ABarrack>().Select(b => b.transform.position).ToList();
        zones.Add(Object.FindObjectOfType<AStream>().transform.position);
        // No obstacle may stand within 1.5 of any barrack or of the stream.
        Assert.All(Object.FindObjectsOfType<AObstacle>(), tree => Assert.All(zones, z => Assert.True((tree.Location - z).Size2D() > 1.5f, "a tree at " + tree.Location)));
        ABarrack barrack = Object.FindObjectsOfType<ABarrack>().OrderBy(b => (b.transform.position - Player.Location).Size2D()).First();
        Vector3 at = barrack.transform.position;
        // Taps the barrack's spot at a height of 0.5. The squad must grow past five within 25
        // seconds while the player stays below level 5, the level that raises the troop limit.
        Tap(new Vector3(at.x, 0.5f, at.z));
        Assert.True(RunUntil(25f, () => 5 < Player.TeamAgentCount), "no recruits; squad at " + Player.Location);
        Assert.True(Player.CurrentLevel < 5);
        // The show output must name the barrack without the (Clone) suffix.
        Assert.Contains("barrack " + barrack.name.Replace("(Clone)", "") + " at " + at + ": team 1", ShowScreen());

        AAgent marine = Units(Player).First(u => !u.IsHero);
        marine.TakeDamage(40, null, Vector3.zero, Vector3.zero);
        int wounded = marine.Health;
        AStream spring = Object.FindObjectOfType<AStream>();
        Tap(spring.transform.position);
        // Passes if the wounded marine either heals at the spring or dies.
        Assert.True(RunUntil(25f, () => !marine.IsAlive || marine.Health > wounded), "not healed");
        NoErrors();
    }

    [Fact]
    public void TombstonesAreRevivedByTheGodMedicsHealAndPowerRegenerates()
    {
        Play(Scenes.FreeAll);
        // Level 6, three ranks of TOMBSTONE_CHANCE and an added god and medic make seven units.
        Player.UpgradeComp.AddLevels(5);
        for (int i = 0; i < 3; ++i) Player.ReasearchComp.ModifyReasearch(EREASEARCH_UPGRADE.TOMBSTONE_CHANCE);
        Player.AddSoldier(Prefabs.GOD);
        Player.AddSoldier(Prefabs.MEDIC);
        Assert.Equal(7, Player.TeamAgentCount);

        // Killing a non-hero marine must leave a team-1 tombstone. The squad must get back to
        // seven within ten seconds, and the tombstone must then be hidden.
        Units(Player).First(u => u is AST_Marine && !u.IsHero).TakeDamage(10000, null, Vector3.zero, Vector3.zero);
        Assert.Equal(6, Player.TeamAgentCount);
        DroppedPickup_TombStone tomb = Object.FindObjectOfType<DroppedPickup_TombStone>();
        Assert.Equal(1, tomb.TeamID);
        Assert.Contains("tombstone of team 1 at " + tomb.transform.position, ShowScreen());
        Assert.True(RunUntil(10f, () => 7 == Player.TeamAgentCount), "not revived");
        Assert.True(tomb.HasHidden);

        AST_God god = Units(Player).OfType<AST_God>().First();
        // After the revive the god's power must be below its maximum and must rise within five
        // seconds. The show line gives power as current over maximum.
        int spent = god.Power;
        Assert.True(spent < god.MaxPower);
        Assert.True(RunUntil(5f, () => god.Power > spent), "power does not regenerate");
        Assert.Matches("unit God team 1 at .* power " + god.Power + "/" + god.MaxPower, ShowScreen());

        AST_Medic medic = Units(Player).OfType<AST_Medic>().First();
        // The health summed over the squad must rise within five seconds, and the medic's power
        // must be below its maximum.
        int total = Units(Player).Sum(u => u.Health);
        Assert.True(RunUntil(5f, () => Units(Player).Sum(u => u.Health) > total), "not healed");
        Assert.True(medic.Power < medic.MaxPower);
        NoErrors();
    }

    [Fact]
    public void RobotsSpawnLevelledPickResearchTourTheBarracksAndRespawnAndCampsComeBackStronger()
    {
        Play(Scenes.FreeAll);
        AIRobot[] robots = Object.FindObjectsOfType<AIRobot>();
        // Four robots must exist. The highest-levelled one must be above level 1 and have some
        // research other than the captive and tombstone chances above zero.
        Assert.Equal(4, robots.Length);
        AIRobot strong = robots.OrderByDescending(r => r.CurrentLevel).First();
        Assert.True(strong.CurrentLevel > 1);
        Assert.Contains(System.Enum.GetValues(typeof(EREASEARCH_UPGRADE)).Cast<EREASEARCH_UPGRADE>(), e => 0f < strong.ReasearchComp.Value(e) && e != EREASEARCH_UPGRADE.CAPTIVE_CHANCE && e != EREASEARCH_UPGRADE.CAPTIVE_CHANCEx2 && e != EREASEARCH_UPGRADE.TOMBSTONE_CHANCE);
        Dictionary<AIRobot, Vector3> start = robots.ToDictionary(r => r, r => r.Location);
        // Records the start positions; some robot must move more than 3 from its start within 30
        // seconds.
        Assert.True(RunUntil(30f, () => robots.Any(r => (r.Location - start[r]).Size2D() > 3f)), "no robot set off on its tour");

        AIRobot victim = robots.First(r => 0 < r.TeamAgentCount);
        // The hero's death empties the robot's squad, which must respawn within six seconds.
        Units(victim).First(u => u.IsHero).TakeDamage(10000, null, Vector3.zero, Vector3.zero);
        Assert.Equal(0, victim.TeamAgentCount);
        Assert.True(RunUntil(6f, () => 0 < victim.TeamAgentCount), "the robot did not respawn");

        AINeutral camp = Object.FindObjectOfType<AINeutral>();
        // Reads AINeutral's private AllMaxMins by reflection. The test keeps that array object, so
        // the final check reads whatever has been written into it since.
        Vector3[] bounds = ((Vector3[])typeof(AINeutral).GetField("AllMaxMins", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(camp));
        // Stores the old value. The loop then kills the first listed unit until none are left, and
        // it ends only if each kill removes the unit from the camp's agents.
        float oldMax = bounds[0].y;
        while (0 < camp.TeamAgentCount) Units(camp)[0].TakeDamage(10000, null, Vector3.zero, Vector3.zero);
        Assert.True(RunUntil(20f, () => 0 < camp.TeamAgentCount), "the camp did not come back");
        // The camp must have returned with the y of the first entry above its old value.
        Assert.True(bounds[0].y > oldMax);
        NoErrors();
    }
}
