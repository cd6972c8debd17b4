/*
 * Drives a running game from a text script and reports the scene back as text. Execute splits one
 * line into words, echoes it with a leading "> ", and dispatches on the first word. Its targets
 * are EngineHost timing and key calls, EasyTouch gesture events, UI buttons and input fields, and
 * scene loads. It returns false only for an unknown command; missing arguments or unparsable
 * numbers throw instead. Show and Holder search the active objects with FindObjectsOfType on each
 * call, so they report the scene as it stands after the last step.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// One command a line: run SECONDS | tap X Y | drag X Y X Y ... | click NAME | type NAME TEXT |
/// key KEYCODE | load SCENE | show | quit. Blank lines and lines starting with # are skipped.
/// </summary>
public class Commands
{
    readonly TextWriter output;

    public Commands(TextWriter output)
    {
        this.output = output;
    }

    public bool Execute(string line)
    {
        // A null separator array splits on any whitespace, and the empty entries from runs of
        // spaces are dropped: "  tap 10  20 " gives tap, 10, 20.
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank and comment lines return true without being echoed.
        if (0 == w.Length || w[0].StartsWith("#"))
        {
            return true;
        }
        output.WriteLine("> " + line.Trim());
        switch (w[0])
        {
            case "run": EngineHost.Run(Num(w[1])); break;
            case "tap": EasyTouch.RaiseSimpleTap(new Vector2(Num(w[1]), Num(w[2]))); break;
            case "drag": Drag(w); break;
            case "click": Click(w[1]); break;
            // The text is rebuilt from the words with single spaces, so "type Name a   b" sets "a
            // b".
            case "type": Type(w[1], string.Join(" ", w.Skip(2))); break;
            // Enum.Parse matches the KeyCode name case-sensitively and throws ArgumentException on
            // an unknown one.
            case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); EngineHost.Step(); break;
            // SceneManager.LoadScene takes effect at the next frame, so a step follows before the
            // next command looks at the scene.
            case "load": SceneManager.LoadScene(w[1]); EngineHost.Step(); break;
            case "show": Show(); break;
            case "quit": Application.Quit(); break;
            default:
                output.WriteLine("unknown command: " + w[0]);
                return false;
        }
        return true;
    }

    /// <summary>
    /// Invariant culture, so "1.5" reads the same whatever the machine locale.
    /// </summary>
    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// A finger drawn through the points: a drag start, a move every 20 pixels along the way, an end.
    /// </summary>
    void Drag(string[] w)
    {
        // Words after the command pair up as x, y, and an odd last number is ignored. Fewer than
        // two numbers leave no points, so the overload below throws at pts[0].
        Vector2[] pts = new Vector2[(w.Length - 1) / 2];
        for (int i = 0; i < pts.Length; ++i) pts[i] = new Vector2(Num(w[1 + 2 * i]), Num(w[2 + 2 * i]));
        Drag(pts);
    }

    public static void Drag(Vector2[] pts)
    {
        // The start is followed by a drag at the same point, so a single point still gives a
        // start, a drag and an end.
        EasyTouch.RaiseDragStart(pts[0]);
        EasyTouch.RaiseDrag(pts[0]);
        for (int i = 1; i < pts.Length; ++i)
        {
            // Each segment is cut into ceil(length / 20) even steps, at least one. From (0,0) to
            // (50,0) the ratio is 2.5, giving 3 drags at x 16.7, 33.3 and 50. A zero-length
            // segment still raises one drag.
            int steps = Mathf.Max(1, Mathf.CeilToInt((pts[i] - pts[i - 1]).magnitude / 20f));
            for (int s = 1; s <= steps; ++s) EasyTouch.RaiseDrag(pts[i - 1] + (pts[i] - pts[i - 1]) * ((float)s / steps));
        }
        EasyTouch.RaiseDragEnd(pts[pts.Length - 1]);
    }

    void Click(string name)
    {
        // FindObjectsOfType returns only active objects; when several buttons share a name, the
        // first found is used.
        Button b = Object.FindObjectsOfType<Button>().FirstOrDefault(x => x.gameObject.name == name);
        if (null == b) output.WriteLine("no active button " + name);
        else if (!b.interactable) output.WriteLine("button " + name + " is not interactable");
        else b.Click();
    }

    void Type(string name, string text)
    {
        InputField f = Object.FindObjectsOfType<InputField>().FirstOrDefault(x => x.gameObject.name == name);
        if (null == f) output.WriteLine("no active input field " + name);
        else f.text = text;
    }

    /// <summary>
    /// The screen as text: UI texts, images the game set, stars and badges that are on, panels, buttons,
    /// the holders of spawn points and barracks, pickups, controllers and units.
    /// </summary>
    public void Show()
    {
        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "== {0} at {1:F2}s (frame {2})", EngineHost.ActiveScene, Time.time, Time.frameCount));
        Camera cam = Camera.main;
        if (null != cam)
        {
            // Grayscale is reported only when present and enabled; Maps.Level adds it disabled.
            UnityStandardAssets.ImageEffects.Grayscale gray = cam.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>();
            output.WriteLine("camera at " + cam.transform.position + " size " + cam.orthographicSize.ToString("F1", CultureInfo.InvariantCulture) +
                (null != gray && gray.enabled ? " grayscale" : ""));
        }
        foreach (MonoBehaviour p in Object.FindObjectsOfType<MonoBehaviour>().Where(m => m.GetType().Name.StartsWith("HUD") || m.GetType().Name.StartsWith("UIPanel")))
        {
            // HUD-named components count as panels only at the root or under the GameHUD, which
            // leaves out per-unit bars such as HUDHealthBar; UIPanel-named ones always count.
            if (p.transform.parent == null || p.GetComponentInParent<GameHUD>() != null || p.GetType().Name.StartsWith("UIPanel"))
                output.WriteLine("panel " + p.gameObject.name);
        }
        // Button captions and health-bar names are skipped, since buttons get their own lines;
        // each text is named as parent/object.
        foreach (Text t in Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.GetComponentInParent<Button>() == null && t.GetComponentInParent<HUDHealthBar>() == null && 0 < t.text.Length))
        {
            output.WriteLine("text " + t.transform.parent.gameObject.name + "/" + t.gameObject.name + ": " + t.text);
        }
        // An image counts only when the sprite it shows differs from its own sprite, that is, when
        // something replaced it after it was made.
        foreach (Image i in Object.FindObjectsOfType<Image>().Where(i => i.enabled && null != i.overrideSprite && i.overrideSprite != i.sprite))
        {
            output.WriteLine("image " + i.transform.parent.gameObject.name + "/" + i.gameObject.name + ": " + i.overrideSprite.name);
        }
        // Active Star images are counted per parent, so a panel showing two of its three stars
        // reads "stars PanelOver: 2".
        foreach (IGrouping<string, Image> stars in Object.FindObjectsOfType<Image>().Where(i => i.gameObject.name.StartsWith("Star")).GroupBy(i => i.transform.parent.gameObject.name))
        {
            output.WriteLine("stars " + stars.Key + ": " + stars.Count());
        }
        foreach (Image i in Object.FindObjectsOfType<Image>().Where(i => i.gameObject.name == "NewRecord"))
        {
            output.WriteLine("new record " + i.transform.parent.gameObject.name);
        }
        foreach (Button b in Object.FindObjectsOfType<Button>())
        {
            output.WriteLine("button " + b.gameObject.name + (b.interactable ? "" : " (off)"));
        }
        foreach (SpawnPoint sp in Object.FindObjectsOfType<SpawnPoint>())
        {
            output.WriteLine("spawn point " + sp.gameObject.name + " at " + sp.transform.position + ": " + Holder(sp));
        }
        foreach (ABarrack b in Object.FindObjectsOfType<ABarrack>())
        {
            // Instantiated copies carry a (Clone) suffix, which is stripped here.
            output.WriteLine("barrack " + b.gameObject.name.Replace("(Clone)", "") + " at " + b.transform.position + ": " + Holder(b));
        }
        foreach (DroppedPickup p in Object.FindObjectsOfType<DroppedPickup>().Where(p => !p.HasHidden))
        {
            // Hidden pickups are skipped. A bubble is named by its first child sprite's name; any
            // other pickup is read as a tombstone and named by the team its tint matches.
            output.WriteLine((p is DroppedPickup_Bubble ? "bubble " + p.GetComponentInChildren<SpriteRenderer>().sprite.name : "tombstone of " + Holder(p)) + " at " + p.transform.position);
        }
        foreach (AIController c in Object.FindObjectsOfType<AIController>())
        {
            // Score reads 0 for controllers without a ScoreComp.
            output.WriteLine(string.Format("team {0} {1}: level {2}, {3} units, score {4}, formation {5}", c.TeamID, c.GetType().Name, c.CurrentLevel,
                c.TeamAgentCount, null != c.ScoreComp ? c.ScoreComp.CurrentScore : 0, c.FormationComp.tfCurrent));
        }
        foreach (ACharacter u in Object.FindObjectsOfType<ACharacter>().Where(u => u.IsAlive))
        {
            HUDPowerBar power = u.GetComponentInChildren<HUDPowerBar>();
            // Power appears only for units whose HUDPowerBar holds a Slider, as
            // Prefabs.MakePowerBar builds.
            Slider bar = null != power ? power.GetComponentInChildren<Slider>() : null;
            output.WriteLine(string.Format("unit {0} team {1} at {2} health {3}/{4}{5}", u.gameObject.name.Replace("(Clone)", ""), u.TeamID, u.transform.position, u.Health, u.MaxHealth,
                null != bar ? string.Format(" power {0}/{1}", bar.value, bar.maxValue) : ""));
        }
    }

    /// <summary>The team whose colour the first sprite is tinted with, as a player tells the holder.</summary>
    static string Holder(Component c)
    {
        // GetComponentInChildren checks the object itself, then its children depth-first, so the
        // first active SpriteRenderer decides. For the spawn points and barracks built in Maps and
        // Prefabs, that is the Base or Body sprite.
        Color tint = c.GetComponentInChildren<SpriteRenderer>().color;
        // Neutral controllers are skipped, and the first controller whose colour equals the tint
        // names the holder.
        AIController team = Object.FindObjectsOfType<AIController>().FirstOrDefault(a => !a.IsNeutralControll && a.TeamColor == tint);
        return null != team ? "team " + team.TeamID : "no team";
    }
}
