/*
 * Exercises the tutorial, TD and Capture maps through Harness. Each test starts the game, plays by
 * tapping, clicking or dealing damage, and advances the engine with Run or RunUntil. It then
 * checks the active scene, the panels, the robots and the log.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The tutorial, Capture and TD maps, each through the scene that the host builds.</summary>
public class MapTests : Harness
{
    [Fact]
    public void WalkingIntoEachTutorialZoneAdvancesTheStepsUntilVictoryAndContinueGoesHome()
    {
        // Unlike Play, Launch does not set NewUser to 0, so this fresh player is sent into the
        // tutorial without a menu step.
        Launch();
        Run(0.5f);
        Assert.Equal(Scenes.Tutorial, EngineHost.ActiveScene);
        for (int step = 1; step <= 5; ++step)
        {
            Assert.True(Shown("Tuto_" + step));
            // Tutorial zones are tapped along z at four-unit spacing; step 3 taps at (0, 0.5, 12).
            Tap(new Vector3(0f, 0.5f, 4f * step));
            int s = step;
            Assert.True(RunUntil(8f, () => !Shown("Tuto_" + s)), "step " + step + " not reached");
            // Each reached step must appear in the log with its number.
            Assert.Contains("Umeng.Event Tutorial " + step, Log.ToString());
        }
        // Victory must not show four seconds after the last step, but must show with all three
        // stars 1.5 seconds later.
        Run(4f);
        Assert.False(Shown("PanelVictory"));
        Run(1.5f);
        Assert.True(Shown("PanelVictory") && Shown("Star1") && Shown("Star2") && Shown("Star3"));
        Click("BtnContinue");
        EngineHost.Step();
        Assert.Equal("MenuScene", EngineHost.ActiveScene);
        NoErrors();
    }

    [Fact]
    public void ATdReplayStartsOneWaveSeriesFromWaveZero()
    {
        Play(Scenes.TD);
        Hero(Player).TakeDamage(10000, null, Vector3.zero, Vector3.zero);
        Run(1f);
        Click("BtnReplay");
        // Four seconds after replay there must be one robot with five units, and 11.5 more seconds
        // must bring exactly one more, so the wave series restarts rather than running on from the
        // old one.
        Run(4f);
        AIRobot first = Object.FindObjectOfType<AIRobot>();
        Assert.Single(Object.FindObjectsOfType<AIRobot>());
        Assert.Equal(5, first.TeamAgentCount);
        Run(11.5f);
        Assert.Equal(2, Object.FindObjectsOfType<AIRobot>().Length);
        NoErrors();
    }

    [Fact]
    public void CaptureSpawnsOnlyThePlayerWhoCapturesZonesAndLosesTheRoundChargingTheCamps()
    {
        Play(Scenes.Capture);
        Assert.Empty(Object.FindObjectsOfType<AIRobot>());
        // The player must be the only non-neutral controller.
        Assert.Single(Object.FindObjectsOfType<AIController>(), c => !c.IsNeutralControll);
        SpawnPoint home = Object.FindObjectsOfType<SpawnPoint>().OrderBy(sp => (sp.GetSpawnPos() - Player.Location).Size2D()).First();
        Assert.True(RunUntil(4f, () => 1 == home.TeamID));

        // Runs up to 60 rounds of two seconds, each tapping the nearest camp that still has agents
        // while the squad lives, until the game-over panel shows.
        for (int i = 0; i < 60 && !Shown("PanelOver"); ++i)
        {
            AINeutral camp = Object.FindObjectsOfType<AINeutral>().Where(c => 0 < c.TeamAgentCount).OrderBy(c => (c.Location - Player.Location).Size2D()).First();
            if (0 < Player.TeamAgentCount) Tap(camp.Location);
            Run(2f);
        }
        Assert.True(Shown("PanelOver"));
        NoErrors();
    }

    [Fact]
    public void TdWavesComeFromTheOtherPointsGrowingMarchOnTheCentreAndGoOnToTheBarracks()
    {
        Play(Scenes.TD);
        SpawnPoint primary = Object.FindObjectsOfType<SpawnPoint>().First(sp => sp.IsPrimary);
        // The hero must start at the primary point, and the first wave must be five units in
        // NORMAL formation appearing away from every primary point.
        Assert.True((Hero(Player).Location - primary.GetSpawnPos()).Size2D() < 0.5f);
        Assert.True(RunUntil(3f, () => 1 == Object.FindObjectsOfType<AIRobot>().Length));
        AIRobot first = Object.FindObjectOfType<AIRobot>();
        Assert.Equal(5, first.TeamAgentCount);
        Assert.Equal(EFORMATION.NORMAL, first.FormationComp.tfCurrent);
        Assert.DoesNotContain(Object.FindObjectsOfType<SpawnPoint>().Where(sp => sp.IsPrimary), sp => (sp.GetSpawnPos() - first.Location).Size2D() < 1f);
        // Distance from the origin in the ground plane, used below to show the wave moved toward
        // the centre.
        float far = first.Location.Size2D();

        Assert.True(RunUntil(12f, () => 2 == Object.FindObjectsOfType<AIRobot>().Length));
        AIRobot second = Object.FindObjectsOfType<AIRobot>().First(r => r != first);
        // The second wave must have six units, one more than the first, and by then the first wave
        // must be more than 3 nearer the origin.
        Assert.Equal(6, second.TeamAgentCount);
        Assert.True(first.Location.Size2D() < far - 3f, "the first wave did not march on the centre");

        Hero(Player).TakeDamage(10000, null, Vector3.zero, Vector3.zero);
        Run(1f);
        Assert.True(Shown("PanelOver"));
        List<Vector3> barracks = Object.FindObjectsOfType<Waypos_Barrack>().Select(w => w.transform.position).ToList();
        // After the player's death, the first wave must come within 1.5 of a barrack waypoint
        // within 20 seconds.
        Assert.True(RunUntil(20f, () => barracks.Any(b => (b - first.Location).Size2D() < 1.5f)), "the first wave did not go on to a barrack");
        NoErrors();
    }
}
