// Stand-in for NGUI's EventDelegate: a callback a tween calls when it finishes.
public class EventDelegate
{
    public delegate void Callback();

    readonly Callback call;

    public EventDelegate(Callback call) { this.call = call; }

    public void Execute()
    {
        if (null != call) call();
    }
}
