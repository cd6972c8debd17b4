/*
 * Creates GameObjects and components directly in code, in place of scene and prefab assets. Obj
 * makes and parents objects, and Add and Set fill component fields from name/value pairs through
 * EngineHost.SetField. The UI and sprite helpers build small fixed child layouts, which Maps and
 * Prefabs assemble into levels and prefabs. The layer numbers are shared by both, and Commands
 * reads the named children these helpers make.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What a scene or prefab file holds, made in code: objects, components, serialized values and the
/// UI wiring.
/// </summary>
public static class Build
{
    public const int LAYER_FLOOR = 8;
    public const int LAYER_PICKUP = 9;
    public const int LAYER_UNIT = 10;
    public const int LAYER_OBSTACLE = 11;
    /// <summary>
    /// Bullet trace mask over the unit and obstacle layers: (1 &lt;&lt; 10) | (1 &lt;&lt; 11) =
    /// 1024 + 2048 = 3072.
    /// </summary>
    public const int TRACE_BULLET = (1 << LAYER_UNIT) | (1 << LAYER_OBSTACLE);

    public static GameObject Obj(string name, Transform parent = null, Vector3 pos = default(Vector3))
    {
        GameObject go = new GameObject(name);
        if (null != parent)
        {
            // With worldPositionStays false the object keeps its local values, so pos below is
            // relative to the parent; with no parent it is a world position.
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = pos;
        return go;
    }

    /// <summary>Adds T and sets its fields by name, public or [SerializeField].</summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        // Fields are written after AddComponent returns, so on an active object Awake has already
        // run with default values; under an inactive parent, as in Prefabs, it has not.
        Set(c, fields);
        return c;
    }

    public static void Set(object target, params object[] fields)
    {
        // fields alternates name, value, and a trailing unpaired item is skipped, so five items
        // set two fields; a name that is not a string throws InvalidCastException.
        for (int i = 0; i + 1 < fields.Length; i += 2)
        {
            EngineHost.SetField(target, (string)fields[i], fields[i + 1]);
        }
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Picture(string name, Transform parent)
    {
        Image img = Obj(name, parent).AddComponent<Image>();
        img.sprite = new Sprite { name = name };
        return img;
    }

    public static Button Btn(string name, Transform parent, Action onClick)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (null != onClick)
        {
            b.onClick.AddListener(() => onClick());
        }
        // The caption is a child Text named Label holding the button's own name, which
        // Commands.Show leaves out of its text lines.
        Label("Label", go.transform, name);
        return b;
    }

    public static Slider Bar(string name, Transform parent, float max = 1f)
    {
        Slider s = Obj(name, parent).AddComponent<Slider>();
        s.maxValue = max;
        Picture("Fill", s.transform);
        return s;
    }

    public static SpriteRenderer Sprite(string name, Transform parent, Color color, Vector3 pos = default(Vector3))
    {
        SpriteRenderer sr = Obj(name, parent, pos).AddComponent<SpriteRenderer>();
        sr.sprite = new Sprite { name = name };
        sr.color = color;
        return sr;
    }

    public static T Collide<T>(GameObject go, bool isTrigger, float size) where T : Collider
    {
        T c = go.AddComponent<T>();
        c.isTrigger = isTrigger;
        // size means the radius for a sphere and the x and z extent of a one-unit-high box; other
        // collider types only get isTrigger.
        if (c is SphereCollider) (c as SphereCollider).radius = size;
        if (c is BoxCollider) (c as BoxCollider).size = new Vector3(size, 1f, size);
        return c;
    }
}
