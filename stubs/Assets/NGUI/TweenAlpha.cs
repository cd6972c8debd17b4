// Stand-in for NGUI's TweenAlpha: the alpha of the Image or SpriteRenderer beside it.
using UnityEngine;
using UnityEngine.UI;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float f)
    {
        float a = Mathf.Lerp(from, to, f);
        Graphic g = GetComponent<Graphic>();
        if (null != g) { Color c = g.color; c.a = a; g.color = c; }
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (null != sr) { Color c = sr.color; c.a = a; sr.color = c; }
    }
}
