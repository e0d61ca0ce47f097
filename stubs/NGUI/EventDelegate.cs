// Stands in for NGUI's EventDelegate: a callback a tween calls when it finishes.
public class EventDelegate
{
	public delegate void Callback();

	Callback callback;

	public EventDelegate(Callback call)
	{
		callback = call;
	}

	public void Execute()
	{
		if (callback != null) callback();
	}
}
