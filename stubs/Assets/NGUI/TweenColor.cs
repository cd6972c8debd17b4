// Stand-in for NGUI's TweenColor: the colour of the SpriteRenderer, Graphic or Renderer beside it.
using UnityEngine;
using UnityEngine.UI;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    public Color value
    {
        get
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (null != sr) return sr.color;
            Graphic g = GetComponent<Graphic>();
            if (null != g) return g.color;
            Renderer r = GetComponent<Renderer>();
            return null != r ? r.material.color : Color.white;
        }
        set
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (null != sr) { sr.color = value; return; }
            Graphic g = GetComponent<Graphic>();
            if (null != g) { g.color = value; return; }
            Renderer r = GetComponent<Renderer>();
            if (null != r) r.material.color = value;
        }
    }

    protected override void OnUpdate(float f)
    {
        value = Color.Lerp(from, to, f);
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tw = Begin<TweenColor>(go, duration);
        tw.from = tw.value;
        tw.to = color;
        if (duration <= 0f) { tw.value = color; tw.enabled = false; }
        return tw;
    }
}
