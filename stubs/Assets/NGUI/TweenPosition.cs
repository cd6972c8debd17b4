// Stand-in for NGUI's TweenPosition: the local or world position of its object.
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    protected override void OnUpdate(float f)
    {
        Vector3 p = Vector3.Lerp(from, to, f);
        if (worldSpace) transform.position = p;
        else transform.localPosition = p;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition tw = Begin<TweenPosition>(go, duration);
        tw.worldSpace = worldSpace;
        tw.from = worldSpace ? go.transform.position : go.transform.localPosition;
        // Unlike NGUI, a duration of 0 or less does not set pos at once here.
        tw.to = pos;
        return tw;
    }
}
