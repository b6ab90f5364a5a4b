// Stand-in for the NGUI toolkit: EventDelegate, the callback holder that tweens and other components call when they finish.
using System.Collections.Generic;

/// <summary>
/// Wraps a parameterless callback. Lists of these (a tween's onFinished) are run with Execute.
/// </summary>
public class EventDelegate
{
    public delegate void Callback();

    private Callback _callback;

    public bool Execute()
    {
        if (_callback == null)
        {
            return false;
        }
        _callback();
        return true;
    }

    /// <summary>Runs every delegate of the list in order.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        // A callback may add to the list, so the entries are run from a copy.
        EventDelegate[] copy = list.ToArray();
        for (int i = 0; i < copy.Length; i++)
        {
            if (copy[i] != null)
            {
                copy[i].Execute();
            }
        }
    }
}
