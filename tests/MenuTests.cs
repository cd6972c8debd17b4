using UnityEngine;
using Xunit;

public class MenuTests : Harness
{
    [Fact]
    public void FirstLaunchEntersTheTutorialAndLaterLaunchesStayInTheMenu()
    {
        Launch();
        Assert.Equal(Scenes.Tutorial, EngineHost.ActiveScene);
        Assert.Equal(0, PlayerPrefs.GetInt("NewUser", 1));
        Assert.Equal("", PlayerPrefs.GetString("PreviousName", "unset"));
        Assert.Equal(0, PlayerPrefs.GetInt("MapLastID", -1));
        Assert.Equal(Scenes.Tutorial, PlayerPrefs.GetString("MapLastName"));

        Launch();
        Assert.Equal("MenuScene", EngineHost.ActiveScene);
        NoErrors();
    }
}
