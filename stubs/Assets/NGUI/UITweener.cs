// Stand-in for NGUI's UITweener: animates from its start to its end over duration while enabled,
// then switches itself off.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    protected float factor;

    public void ResetToBeginning()
    {
        factor = 0f;
        OnUpdate(0f);
    }

    public void PlayForward()
    {
        enabled = true;
    }

    /// <summary>Advances by the frame's time; at the end, samples the end value and stops.</summary>
    protected void Update()
    {
        factor = duration > 0f ? Mathf.Min(1f, factor + Time.deltaTime / duration) : 1f;
        OnUpdate(factor);
        if (factor >= 1f)
        {
            enabled = false;
        }
    }

    protected abstract void OnUpdate(float f);

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tw = go.GetComponent<T>();
        if (null == tw) tw = go.AddComponent<T>();
        tw.duration = duration;
        tw.factor = 0f;
        tw.enabled = true;
        return tw;
    }
}
