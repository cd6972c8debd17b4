// Stand-in for NGUI's TweenOrthoSize: Camera.orthographicSize of its object.
using UnityEngine;

public class TweenOrthoSize : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float f)
    {
        GetComponent<Camera>().orthographicSize = Mathf.Lerp(from, to, f);
    }

    public static TweenOrthoSize Begin(GameObject go, float duration, float to)
    {
        TweenOrthoSize tw = Begin<TweenOrthoSize>(go, duration);
        tw.from = go.GetComponent<Camera>().orthographicSize;
        // Unlike NGUI, whose Begin with a duration of 0 or less applies the end value at once,
        // this waits for Update.
        tw.to = to;
        return tw;
    }
}
