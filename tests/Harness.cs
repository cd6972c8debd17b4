using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh player for each test: every object gone, the clock at zero, PlayerPrefs in a new
/// folder, the host's scenes registered and the random numbers seeded.
/// </summary>
public abstract class Harness : IDisposable
{
    protected readonly StringWriter Log = new StringWriter();

    protected Harness()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
        EngineHost.Reset();
        EngineHost.Output = Log;
        UnityEngine.Random.InitState(7);
        Scenes.RegisterAll();
    }

    public void Dispose()
    {
        EngineHost.Output = Console.Out;
    }

    /// <summary>Loads the menu, as the player loads scene 0, and lets its first frames run.</summary>
    protected void Launch()
    {
        EngineHost.LoadScene(Scenes.First);
        EngineHost.Step();
        EngineHost.Step();
    }

    /// <summary>Enters a map from the menu the way a player does: page to it, then Play.</summary>
    protected void Play(string map)
    {
        PlayerPrefs.SetInt("NewUser", 0);
        Launch();
        while (Text("UIPanel_Start", "ImgMap") != map)
        {
            Click("BtnRight");
        }
        Click("BtnPlay");
        EngineHost.Step();
        EngineHost.Run(0.5f);
    }

    protected static void Run(float seconds) { EngineHost.Run(seconds); }

    protected static void Click(string name)
    {
        Button b = Object.FindObjectsOfType<Button>().First(x => x.gameObject.name == name);
        Assert.True(b.interactable, name + " is not interactable");
        b.Click();
    }

    protected static bool Shown(string name) { return null != GameObject.Find(name); }

    /// <summary>The text of a Text, or the sprite name shown by an Image, under the named parent.</summary>
    protected static string Text(string parent, string name)
    {
        GameObject p = GameObject.Find(parent);
        foreach (Text t in p.GetComponentsInChildren<Text>()) if (t.gameObject.name == name) return t.text;
        foreach (Image i in p.GetComponentsInChildren<Image>()) if (i.gameObject.name == name) return i.overrideSprite.name;
        return null;
    }

    protected static AIPlayer Player { get { return GameManager.Instance.thisPlayer; } }

    protected static List<AAgent> Units(AIController c) { return c.TeamGroup.TeamAgents.Select(a => (AAgent)a.Instigator).ToList(); }

    protected static AAgent Hero(AIController c) { return Units(c).First(u => u.IsHero); }

    /// <summary>Runs until done holds, for seconds at the most; says whether it holds.</summary>
    protected static bool RunUntil(float seconds, Func<bool> done)
    {
        for (float t = 0f; t < seconds && !done(); t += 0.1f) Run(0.1f);
        return done();
    }

    protected static Vector2 Screen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

    protected static void Tap(Vector3 world) { EasyTouch.RaiseSimpleTap(Screen(world)); }

    protected static void Drag(params Vector3[] world) { Commands.Drag(world.Select(w => Screen(w)).ToArray()); }

    protected void NoErrors() { Assert.Empty(EngineHost.Errors); }

    /// <summary>What the host's show command prints now.</summary>
    protected static string ShowScreen()
    {
        StringWriter w = new StringWriter();
        new Commands(w).Show();
        return w.ToString();
    }
}
