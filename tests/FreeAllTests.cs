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
    static List<AAgent> Units(AIController c)
    {
        return c.TeamGroup.TeamAgents.Select(a => (AAgent)a.Instigator).ToList();
    }

    static AAgent Hero(AIController c) { return Units(c).First(u => u.IsHero); }

    static AINeutral Camp { get { return Object.FindObjectOfType<AINeutral>(); } }

    [Fact]
    public void TheLevelStartsWithTheSquadAtASpawnPointTheCameraFollowingAndTheHud()
    {
        Play(Scenes.FreeAll);
        Run(2f);
        Assert.Equal(5, Player.TeamAgentCount);
        Vector3 hero = Hero(Player).Location;
        Assert.Contains(Object.FindObjectsOfType<SpawnPoint>(), sp => (sp.GetSpawnPos() - hero).magnitude < 0.5f);
        Vector3 cam = Camera.main.transform.position, center = Player.TeamCenter.position;
        Assert.True(new Vector2(cam.x - center.x, cam.z - center.z).magnitude < 0.5f);
        Assert.Equal("0", Text("HUDScore", "Score"));
        Assert.Equal("LV: 1", Text("HUDLevel", "Level"));
        Assert.Equal("5 / 0", Text("HUDLevel", "Troops"));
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
        Assert.True((indicator.transform.position - dest).magnitude < 0.2f);
        Run(0.2f);
        TweenAlpha fade = indicator.GetComponentInChildren<TweenAlpha>(true);
        Assert.True(fade.enabled && fade.tweenFactor > 0f);
        Run(5f);
        Assert.All(Units(Player), u => Assert.True((u.Location - dest).Size2D() < 2.5f, u.name + " at " + u.Location));
        Assert.True((Player.TeamGroup.TeamLeader.Location - dest).Size2D() < 0.3f, "leader at " + Player.TeamGroup.TeamLeader.Location);
        NoErrors();
    }

    [Fact]
    public void ADrawnSquareSetsTheSquareFormationAndAnUnknownStrokeLinesTheSquadUp()
    {
        Play(Scenes.FreeAll);
        Vector3 c = Player.Location;
        Drag(c + new Vector3(-2f, 0f, 2f), c + new Vector3(2f, 0f, 2f), c + new Vector3(2f, 0f, -2f), c + new Vector3(-2f, 0f, -2f), c + new Vector3(-2f, 0f, 2f));
        Assert.Equal(EFORMATION.SQUARE, Player.FormationComp.tfCurrent);

        Vector3 from = c + new Vector3(-3f, 0f, 1f), to = c + new Vector3(3f, 0f, 1.5f);
        Drag(from, Vector3.Lerp(from, to, 0.5f), to);
        Assert.Equal(EFORMATION.GESTURE, Player.FormationComp.tfCurrent);
        Run(6f);
        Vector3 d = (to - from).normalized;
        List<float> along = new List<float>();
        foreach (AAgent u in Units(Player))
        {
            Vector3 p = u.Location - from;
            float off = (p - d * Vector3.Dot(p, d)).Size2D();
            Assert.True(off < 1.3f, u.name + " is " + off + " off the stroke at " + u.Location);
            along.Add(Vector3.Dot(p, d));
        }
        Assert.True(along.Max() - along.Min() > 2f, "spread " + (along.Max() - along.Min()));
        NoErrors();
    }
}
