using System;

namespace BrareVan.Nat.Interfaces
{
    /// <summary>
    /// Provider for time, can be used to mock timers in unit tests.
    /// </summary>
    public interface ITimeProvider
    {
        /// <summary>
        /// Code reads the time here instead of DateTime directly, so tests can fix it.
        /// </summary>
        DateTime Now { get; }
    }
}
