namespace BrareVan.Nat.Utilities;

internal static class Gil
{
    /// <summary>
    /// Python natively employs a mutex for its <br/>
    /// Global Interpreter Lock which is referred to as `GIL` <br />
    /// https://realpython.com/python-gil/
    /// </summary>
    internal static readonly object Locker = new();

    /// <summary>
    /// There is one process-wide lock for every caller, including PacketPool. Monitor locks are
    /// reentrant, so nested RunLocked calls on one thread do not deadlock.
    /// </summary>
    internal static void RunLocked(this Action action)
    {
        lock (Locker)
        {
            action();
        }
    }
    
    internal static T GetLocked<T>(this Func<T> action)
    {
        lock (Locker)
        {
            return action();
        }
    }

    /// <summary>
    /// The new thread is a foreground thread and starts immediately, so it keeps the process alive
    /// until the action returns.
    /// </summary>
    public static Thread RunOnThread(Action action)
    {
        var thread = new Thread(new ThreadStart(action));
        thread.Start();

        return thread;
    }
}
