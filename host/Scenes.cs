/*
 * Registers one builder per scene name with EngineHost, so that a later load by name can run it.
 * The menu builder makes the start panel's objects and points its buttons at the panel through
 * lambdas. It also fills the panel's map list from the same four scene constants that are
 * registered, so every map the menu offers is loadable. The map scenes come from Maps, and the
 * switch scene holds only its script object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The scene files: each builder makes what its scene held. The menu comes first, as scene 0.
/// </summary>
public static class Scenes
{
    public const string First = "MenuScene";
    /// <summary>
    /// These constants are both registration keys and the names in the menu's map list, so renaming
    /// one changes both together.
    /// </summary>
    public const string Tutorial = "Map_TU_00", FreeAll = "Map_FA_01", Capture = "Map_CP_01", TD = "Map_TD_01";

    public static void RegisterAll()
    {
        // The literal equals First, the name Program loads first.
        EngineHost.RegisterScene("MenuScene", Menu);
        EngineHost.RegisterScene("SwitchScene", Switch);
        EngineHost.RegisterScene(Tutorial, Maps.Tutorial);
        EngineHost.RegisterScene(FreeAll, Maps.FreeAll);
        EngineHost.RegisterScene(Capture, Maps.Capture);
        EngineHost.RegisterScene(TD, Maps.TowerDefense);
    }

    #region -- menu --
    static void Menu()
    {
        Obj("MenuScene").AddComponent<LoaderScript>();
        Transform canvas = Obj("Canvas").transform;
        GameObject go = Obj("UIPanel_Start", canvas);
        // The lambdas capture this variable rather than its current null value, so a click reaches
        // the panel assigned by Add below.
        UIPanel_Start panel = null;
        Obj("InputField", go.transform).AddComponent<InputField>();
        Button play = Btn("BtnPlay", go.transform, () => panel.doBtnMapPlay());
        Button left = Btn("BtnLeft", go.transform, () => panel.doBtnLeft());
        Button right = Btn("BtnRight", go.transform, () => panel.doBtnRight());
        Label("Title", go.transform, "Squad Gestures");
        Image[] stars = { Picture("Star1", go.transform), Picture("Star2", go.transform), Picture("Star3", go.transform) };
        List<UIPanel_Start.TMapElems> maps = new List<UIPanel_Start.TMapElems>();
        // The order here is the order of the panel's map entries.
        foreach (string map in new[] { Tutorial, FreeAll, Capture, TD })
        {
            maps.Add(new UIPanel_Start.TMapElems { MapName = map, MapSprite = new UnityEngine.Sprite { name = map } });
        }
        // The arguments after go alternate between a name string and the object built for it.
        panel = Add<UIPanel_Start>(go, "BtnPlay", play, "BtnLeft", left, "BtnRight", right,
            "ImgMap", Picture("ImgMap", go.transform), "BestScore", Label("BestScore", go.transform),
            "BestScoreCP", Label("BestScoreCP", go.transform, "CP"), "BestStars", stars, "MapElems", maps.ToArray());
    }

    static void Switch()
    {
        Obj("SwitchScene").AddComponent<SwitchScript>();
    }
    #endregion
}
