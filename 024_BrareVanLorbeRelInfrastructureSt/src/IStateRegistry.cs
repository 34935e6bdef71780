using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.States;

/// <summary>
/// Stores every value as text. The typed helpers in StateRegistryExtensions convert on top of this.
/// </summary>
public interface IStateRegistry
{
    /// <summary>
    /// Retrieves a state value from the registry.
    /// </summary>
    /// <param name="key">Key to look for</param>
    /// <returns>Value of the state</returns>
    string? Get(string key);

    /// <summary>
    /// Sets a state value.
    /// </summary>
    /// <param name="key">Key</param>
    /// <param name="value">Value</param>
    void Set(string key, string value, bool useKey = true);

    /// <summary>
    /// Retrieves or assigns a <paramref name="value"/> to this key in the state registry.
    /// </summary>
    /// <param name="key">Key</param>
    /// <param name="value">Value</param>
    string? this[string key] { get; set; }

    /// <summary>
    /// Sets a <c>handler</c> to be called whenever a <c>value</c> of <c>key</c> is changed.
    /// </summary>
    /// <param name="key">Key of the value to track</param>
    /// <param name="handler">
    ///     Function of the form <c>async (val) => { DoSomethingWith(val); }</c>
    /// </param>
    /// <returns><c>IStateRegistry</c> instance.</returns>
    IStateRegistry Subscribe(string key, Func<string, Task> handler);

    /// <summary>
    /// Removes an appropriate <c>handler</c> from a subscribed event.
    /// </summary>
    /// <param name="key">Key of the value to track</param>
    /// <param name="handler">
    ///     Function of the form <c>async (val) => { DoSomethingWith(val); }</c>
    /// </param>
    /// <returns><c>IStateRegistry</c> instance.</returns>
    IStateRegistry Unsubscribe(string key, Func<string, Task> handler);

    /// <summary>
    /// Gets a read-only dictionary of all state values.
    /// </summary>
    IReadOnlyDictionary<string, string> States { get; }
}
