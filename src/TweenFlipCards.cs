using UnityEngine;

/// <summary>
/// Card flip for the research cards: the card's width closes to nothing and opens again, face up
/// (PlayPositive) or back down (PlayReverse, which calls its delegate once when done).
/// </summary>
public class TweenFlipCards : MonoBehaviour
{
    [SerializeField] protected float duration = 0.3f;
    protected float factor = 1f;
    protected float direction = 0f;
    protected EventDelegate onReversed;

    public bool IsFaceUp { get; protected set; }

    public void ResetPlay()
    {
        direction = 0f;
        factor = 0f;
        IsFaceUp = false;
        onReversed = null;
        apply();
    }

    public void PlayPositive()
    {
        IsFaceUp = true;
        direction = 1f;
    }

    public void PlayReverse(EventDelegate onFinished)
    {
        onReversed = onFinished;
        direction = -1f;
    }

    void Update()
    {
        if (0f == direction)
        {
            return;
        }
        factor = Mathf.Clamp01(factor + direction * Time.deltaTime / duration);
        apply();
        if (0f < direction && 1f <= factor)
        {
            direction = 0f;
        }
        else if (0f > direction && 0f >= factor)
        {
            direction = 0f;
            IsFaceUp = false;
            EventDelegate ed = onReversed;
            onReversed = null;
            if (null != ed)
            {
                ed.Execute();
            }
        }
    }

    protected void apply()
    {
        Vector3 s = transform.localScale;
        s.x = factor;
        transform.localScale = s;
    }
}
