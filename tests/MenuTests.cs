/*
 * Drives the menu flow through the Harness helpers and checks both the scenes reached and the
 * PlayerPrefs keys left behind. The first test covers first and later launches, the second pages
 * through the map list and starts a game, and the third covers SwitchScene. Each test reads or
 * sets keys such as NewUser, PreviousName, MapLastID and MapLastName.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : Harness
{
    [Fact]
    public void FirstLaunchEntersTheTutorialAndLaterLaunchesStayInTheMenu()
    {
        Launch();
        Assert.Equal(Scenes.Tutorial, EngineHost.ActiveScene);
        // The default of 1 means a 0 can only come from the first launch writing the key.
        Assert.Equal(0, PlayerPrefs.GetInt("NewUser", 1));
        // The "unset" default tells a stored empty name apart from a missing key.
        Assert.Equal("", PlayerPrefs.GetString("PreviousName", "unset"));
        Assert.Equal(0, PlayerPrefs.GetInt("MapLastID", -1));
        Assert.Equal(Scenes.Tutorial, PlayerPrefs.GetString("MapLastName"));

        // The second launch sees NewUser at 0, so it opens the menu instead of the tutorial.
        Launch();
        Assert.Equal("MenuScene", EngineHost.ActiveScene);
        NoErrors();
    }
}

public class MenuBrowseTests : Harness
{
    [Fact]
    public void MenuFillsTheNamePagesThroughMapsShowsTheirRecordAndPlays()
    {
        // These prefs mark the user as returning, prefill the name field and select map id 1,
        // which the menu shows as FreeAll.
        PlayerPrefs.SetInt("NewUser", 0);
        PlayerPrefs.SetString("PreviousName", "Ann");
        PlayerPrefs.SetInt("MapLastID", 1);
        PlayerPrefs.SetInt(Scenes.FreeAll + "_BestScore", 7000);
        Launch();

        Assert.Equal("Ann", Object.FindObjectOfType<UnityEngine.UI.InputField>().text);
        Assert.Equal(Scenes.FreeAll, Text("UIPanel_Start", "ImgMap"));
        Assert.Equal("7000", Text("UIPanel_Start", "BestScore"));
        Assert.True(Shown("BestScoreCP"));
        // A best score of 7000 lights two of the three stars, and the screen dump reports the same
        // count.
        Assert.True(Shown("Star1") && Shown("Star2") && !Shown("Star3"));
        Assert.Contains("stars UIPanel_Start: 2", ShowScreen());

        // Capture has no stored best score, so the score and stars are hidden.
        Click("BtnRight");
        Assert.Equal(Scenes.Capture, Text("UIPanel_Start", "ImgMap"));
        Assert.False(Shown("BestScore") || Shown("Star1"));
        // One more step right reaches the last map, where the right button hides. Three steps back
        // from there reach Tutorial, the first map, where the left button hides.
        Click("BtnRight");
        Assert.False(Shown("BtnRight"));
        Click("BtnLeft");
        Click("BtnLeft");
        Click("BtnLeft");
        Assert.Equal(Scenes.Tutorial, Text("UIPanel_Start", "ImgMap"));
        Assert.False(Shown("BtnLeft"));

        Click("BtnRight");
        // The field is edited after launch, so the saved name must come from its current text, not
        // the prefilled one.
        Object.FindObjectOfType<UnityEngine.UI.InputField>().text = "Bob";
        Click("BtnPlay");
        EngineHost.Step();
        Assert.Equal(Scenes.FreeAll, EngineHost.ActiveScene);
        Assert.Equal("Bob", PlayerPrefs.GetString("PreviousName"));
        Assert.Equal(1, PlayerPrefs.GetInt("MapLastID"));
        Assert.Equal(Scenes.FreeAll, PlayerPrefs.GetString("MapLastName"));
        NoErrors();
    }
}

public class SwitchTests : Harness
{
    [Fact]
    public void SwitchSceneLoadsTheLastMapOrTheMenu()
    {
        // No MapLastName is set before this load, so SwitchScene falls back to MenuScene.
        EngineHost.LoadScene("SwitchScene");
        EngineHost.Step();
        Assert.Equal("MenuScene", EngineHost.ActiveScene);

        PlayerPrefs.SetString("MapLastName", Scenes.Capture);
        EngineHost.LoadScene("SwitchScene");
        EngineHost.Step();
        Assert.Equal(Scenes.Capture, EngineHost.ActiveScene);
    }
}
