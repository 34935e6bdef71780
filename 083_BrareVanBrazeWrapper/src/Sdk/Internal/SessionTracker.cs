using System.Diagnostics.CodeAnalysis;
using BrareVan.BrazeWrapper.Sdk.Exceptions;

namespace BrareVan.BrazeWrapper.Sdk.Internal;

/// <summary>
/// The record of whether a Braze session is open right now, which one, and when it began.
/// </summary>
/// <remarks>
/// <para>
/// <see cref="TryStartSession"/> and <see cref="TryRestoreSession"/> exist for the session
/// restart. They swap against an explicit expected value so a session that changes in between
/// is noticed.
/// </para>
/// <para>
/// The swaps are the one synchronization point here, and nothing else is guarded.
/// <see cref="StartSession"/> and <see cref="EndSession"/> simply overwrite what is recorded.
/// </para>
/// </remarks>
internal sealed class SessionTracker
{
    private readonly TimeProvider _timeProvider;
    private RunningSession? _current;

    /// <summary>
    /// Initializes a new instance of the <see cref="SessionTracker"/> class.
    /// </summary>
    /// <param name="timeProvider">The clock the session start times are read from.</param>
    public SessionTracker(TimeProvider timeProvider)
    {
        _timeProvider = timeProvider;
    }

    /// <summary>
    /// The session that has been opened with Braze and not yet ended, or <see langword="null"/>
    /// when none is.
    /// </summary>
    public RunningSession? Current => _current;

    /// <summary>
    /// Whether a session is open right now.
    /// </summary>
    public bool HasSession => _current is not null;

    /// <summary>
    /// How long the current session has been running, or <see cref="TimeSpan.Zero"/> when no
    /// session is open.
    /// </summary>
    public TimeSpan CurrentSessionDuration => _current is { } session
        ? _timeProvider.GetUtcNow() - session.StartedAt
        : TimeSpan.Zero;

    /// <summary>
    /// Starts, and starts recording, a new Braze session.
    /// </summary>
    /// <remarks>
    /// Overwrites whatever was running.
    /// </remarks>
    /// <returns>The session that was just started.</returns>
    public RunningSession StartSession()
        => _current = new RunningSession(Guid.NewGuid(), _timeProvider.GetUtcNow());

    /// <summary>
    /// Starts a new Braze session, but only if <paramref name="replacing"/> is still the one running.
    /// </summary>
    /// <param name="replacing">The session expected to be running now, e.g. the one being ended.</param>
    /// <param name="started">The session that was started instead of <paramref name="replacing"/>, when one was started.</param>
    /// <returns>Whether the session was started.</returns>
    public bool TryStartSession(RunningSession replacing, [NotNullWhen(true)] out RunningSession? started)
    {
        var newSession = new RunningSession(Guid.NewGuid(), _timeProvider.GetUtcNow());
        // Reference comparison: a record with equal values but a different instance counts as a
        // changed session, so only the exact instance read by the caller can be replaced.
        started = ReferenceEquals(Interlocked.CompareExchange(ref _current, newSession, replacing), replacing)
            ? newSession
            : null;
        return started is not null;
    }

    /// <summary>
    /// Forgets the session that was running, leaving none.
    /// </summary>
    public void EndSession() => _current = null;

    /// <summary>
    /// Puts <paramref name="previous"/> back as the running session, but only if
    /// <paramref name="replacing"/> is still the one running.
    /// </summary>
    /// <remarks>
    /// Undoes a start whose work did not complete. When another start or an end has happened
    /// since, that later value stands and this does nothing.
    /// </remarks>
    /// <param name="previous">The session to run again.</param>
    /// <param name="replacing">The session expected to be running now, i.e. the one to be replaced.</param>
    /// <returns>Whether <paramref name="previous"/> was restored.</returns>
    public bool TryRestoreSession(RunningSession previous, RunningSession replacing)
        => ReferenceEquals(Interlocked.CompareExchange(ref _current, previous, replacing), replacing);

    /// <summary>
    /// Throws when no session is open.
    /// </summary>
    /// <exception cref="BrazeOperationException">
    /// Thrown when no session is open.
    /// </exception>
    public void ThrowIfNoSession()
    {
        if (!HasSession)
        {
            throw new BrazeOperationException("User session not initialized");
        }
    }
}
