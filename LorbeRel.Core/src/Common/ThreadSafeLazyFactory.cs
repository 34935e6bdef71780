namespace LorbeRel.Core.Common;

/// <summary>
/// Creates the value once, on first use, even when several threads ask at the same time; a failed
/// creation is tried again on the next use.
/// </summary>
public class ThreadSafeLazyFactory<T>(Func<T> factory)
{
    private readonly object _lock = new();
    private bool _created;
    private T _value = default!;

    public T Value
    {
        get
        {
            lock (_lock)
            {
                if (!_created)
                {
                    _value = factory();
                    _created = true;
                }

                return _value;
            }
        }
    }
}
