using System;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models;

/// <summary>
/// Event args
/// </summary>
/// <typeparam name="T">arg value type</typeparam>
public sealed class EventArgs<T> : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="EventArgs{T}"/> class.
    /// </summary>
    /// <param name="value">Value associated with the event</param>
    public EventArgs(T value)
    {
        Value = value;
    }

    /// <summary>
    /// Gets value associated with the event
    /// </summary>
    public T Value { get; }
}
