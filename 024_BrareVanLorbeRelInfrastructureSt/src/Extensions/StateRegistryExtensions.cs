using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Infrastructure.States.Extensions;

public static class StateRegistryExtensions
{
    /// <summary>
    /// Logs the debug information about all states in the registry.
    /// This extension method works only with the built-in StateRegistry implementation.
    /// For custom implementations, use the specific logging methods available.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    /// <param name="stateRegistry">The state registry to log information for.</param>
    public static void LogDebugAppStates(this ILogger logger, IStateRegistry stateRegistry)
    {
        // Only the built-in registry can dump its states; any other implementation just logs a
        // warning.
        if (stateRegistry is States.StateRegistry concreteRegistry)
        {
            concreteRegistry.LogDebugAllStates();
        }
        else
        {
            logger.LogWarning("Custom implementation of IStateRegistry");
        }
    }

    /// <summary>
    /// Retrieves an enum value from the registry.
    /// </summary>
    /// <typeparam name="T">Enum type</typeparam>
    /// <param name="stateRegistry">State registry instance</param>
    /// <param name="stateKey">Key for the state</param>
    /// <param name="defaultValue">Default value if the key is not found</param>
    /// <returns>Parsed enum value or default</returns>
    public static T GetEnumValue<T>(this IStateRegistry stateRegistry, string stateKey, T defaultValue = default)
        where T : struct, Enum
    {
        var value = stateRegistry.Get(stateKey);

        var returnValue = defaultValue;
        // A missing key and a stored empty string both give the default.
        if (string.IsNullOrEmpty(value))
        {
            return returnValue;
        }

        // If parsing fails, TryParse overwrites returnValue with default(T), not defaultValue, so
        // a value like "Bogus" returns the zero member. Numeric text such as "7" parses even when
        // no member has that value.
        Enum.TryParse(value, out returnValue);
        return returnValue;
    }

    /// <summary>
    /// Retrieves a nullable enum value from the registry.
    /// </summary>
    /// <typeparam name="T">Enum type</typeparam>
    /// <param name="stateRegistry">State registry instance</param>
    /// <param name="stateKey">Key for the state</param>
    /// <param name="defaultValue">Default nullable value if key is not found</param>
    /// <returns>Parsed enum value or nullable default</returns>
    public static T? GetEnumValueNullable<T>(this IStateRegistry stateRegistry,
        string stateKey, T? defaultValue = null)
        where T : struct, Enum
    {
        var value = stateRegistry.Get(stateKey);

        if (string.IsNullOrEmpty(value))
        {
            return defaultValue;
        }

        // Unlike GetEnumValue, a failed parse here returns the caller's default.
        if (!Enum.TryParse<T>(value, out var result))
        {
            return defaultValue;
        }

        return result;
    }

    /// <summary>
    /// Returns a value as the given type
    /// </summary>
    /// <typeparam name="T">Desired type</typeparam>
    /// <param name="stateRegistry">State registry instance</param>
    /// <param name="stateKey">Key for the state</param>
    /// <param name="defaultValue">Default value if key is not found</param>
    /// <returns>Converted value or default</returns>
    public static T GetValueAs<T>(this IStateRegistry stateRegistry, string stateKey, T defaultValue = default)
    {
        var value = stateRegistry.Get(stateKey);

        var returnValue = defaultValue;
        if (string.IsNullOrEmpty(value))
        {
            return returnValue;
        }

        // Convert.ChangeType uses the current culture and throws on text it cannot convert, for
        // example "abc" as int. It also cannot reach enums or nullable types.
        return (T)Convert.ChangeType(value, typeof(T));
    }

    /// <summary>
    /// Returns a value as the given type
    /// </summary>
    /// <typeparam name="T">Desired type</typeparam>
    /// <param name="stateRegistry">State registry instance</param>
    /// <param name="stateKey">Key for the state</param>
    /// <param name="defaultValue">Default value if key is not found</param>
    /// <returns>Converted value or default</returns>
    public static T? GetValueAsNullable<T>(this IStateRegistry stateRegistry, string stateKey, T? defaultValue = null)
        where T : struct
    {
        var value = stateRegistry.Get(stateKey);

        var returnValue = defaultValue;
        if (string.IsNullOrEmpty(value))
        {
            return returnValue;
        }

        // The conversion targets T, not Nullable<T>, so text it cannot convert throws instead of
        // returning the default.
        return (T)Convert.ChangeType(value, typeof(T));
    }

    /// <summary>
    /// Updates a value only if it's mismatched.
    /// </summary>
    /// <typeparam name="T">Desired type</typeparam>
    /// <param name="stateRegistry"></param>
    /// <param name="stateKey">The key.</param>
    /// <param name="value">Value</param>
    /// <param name="defaultValue">Default value if value has no key</param>
    public static void Update<T>(this IStateRegistry stateRegistry, string stateKey, T value, T defaultValue = default)
        where T : IEquatable<T>
    {
        // A missing key reads as defaultValue. Writing a value equal to defaultValue to a missing
        // key is skipped, so the key stays missing.
        var currentValue = stateRegistry.GetValueAs(stateKey, defaultValue);
        if (!EqualityComparer<T>.Default.Equals(currentValue, value))
        {
            stateRegistry.SetValue(stateKey, value);
        }
    }

    /// <summary>
    /// Sets the state value.
    /// </summary>
    /// <typeparam name="T">Enum or struct types</typeparam>
    /// <param name="stateRegistry">State registry instance</param>
    /// <param name="stateKey"></param>
    /// <param name="value">Value to set</param>
    public static void SetValue<T>(this IStateRegistry stateRegistry, string stateKey, T value, bool useKey = true)
        where T : struct
    {
        // Values are stored as ToString text, so reading them back depends on the same format
        // parsing again.
        stateRegistry.Set(stateKey, value.ToString(), useKey);
    }

    /// <summary>
    /// Sets the state value.
    /// </summary>
    /// <param name="stateRegistry">State registry instance</param>
    /// <param name="stateKey"></param>
    /// <param name="value">Value to set</param>
    public static void SetValue(this IStateRegistry stateRegistry, string stateKey, object value)
    {
        // A null value is stored as an empty string, which the Get helpers then treat as missing.
        stateRegistry.Set(stateKey, value?.ToString() ?? string.Empty);
    }
}
