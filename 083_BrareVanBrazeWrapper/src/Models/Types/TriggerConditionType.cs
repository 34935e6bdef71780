using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BrareVan.DataStructure;

namespace BrareVan.BrazeWrapper.Models.Types;

/// <summary>
/// Represents an immutable trigger condition type.
/// </summary>
[SuppressMessage(category: "Meziantou.Analyzer", checkId: "MA0097:A class that provides Comparison support should also implement the operators", Justification = "Use " + nameof(EquatableStringStruct) + " for this.")]
public readonly struct TriggerConditionType : IEquatable<TriggerConditionType>
{
    /// <summary>
    /// Value.
    /// </summary>
    private readonly string _value;

    /// <summary>
    /// Initializes a new instance of the <see cref="TriggerConditionType"/> struct.
    /// </summary>
    /// <param name="value">String representation of the trigger condition type.</param>
    private TriggerConditionType(string value) => _value = value;

    /// <summary>
    /// Gets unknown.
    /// </summary>
    public static TriggerConditionType Unknown { get; } = new("UNKNOWN");

    /// <summary>
    /// Gets open.
    /// </summary>
    public static TriggerConditionType AppStart { get; } = new("open");

    /// <summary>
    /// Gets custom event.
    /// </summary>
    public static TriggerConditionType CustomEvent { get; } = new("custom_event");

    /// <summary>
    /// Gets test.
    /// </summary>
    public static TriggerConditionType Test { get; } = new("test");

    /// <summary>
    /// Creates a new instance of <see cref="TriggerConditionType"/> from string.
    /// </summary>
    /// <param name="value">String representation of the trigger condition type.</param>
    /// <returns><see cref="TriggerConditionType"/>.</returns>
    public static TriggerConditionType FromString(string value)
        => value switch
        {
            "open" => AppStart,
            "test" => Test,
            "custom_event" => CustomEvent,
            _ => Unknown,
        };

    /// <inheritdoc cref="EquatableStringStruct" />
    public override string ToString() => _value;

    /// <summary>
    /// Implicit conversion to string from <see cref="TriggerConditionType"/>.
    /// </summary>
    /// <param name="value">TriggerConditionType that will be converted to string.</param>
    /// <returns>String representation of the value.</returns>
    public static implicit operator string(TriggerConditionType value) => value._value;

    /// <summary>
    /// FromString never throws. Any unlisted text, including null, an empty string and differently
    /// cased codes, maps to Unknown. "UNKNOWN" itself also reaches Unknown through the fallback, so
    /// every value here round-trips through its string form. The property AppStart has the code
    /// "open", so parse and compare by code, not by property name. A default(TriggerConditionType)
    /// holds null and is not equal to Unknown.
    /// </summary>
    private bool PrintMembers(System.Text.StringBuilder builder) => false;

    /// <summary>
    /// Is not equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="TriggerConditionType"/>.</param>
    /// <param name="right">Right <see cref="TriggerConditionType"/>.</param>
    /// <returns>
    /// <c>true</c> if values and type of <see cref="left"/> and <see cref="right"/> doesn't match; otherwise <c>false</c>.
    /// </returns>
    public static bool operator !=(TriggerConditionType left, TriggerConditionType right)
        => !(left == right);

    /// <summary>
    /// Is equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="TriggerConditionType"/>.</param>
    /// <param name="right">Right <see cref="TriggerConditionType"/>.</param>
    /// <returns>
    /// <c>true</c> if values and type of <see cref="left"/> and <see cref="right"/> matches; otherwise <c>false</c>.
    /// </returns>
    public static bool operator ==(TriggerConditionType left, TriggerConditionType right)
        => left.Equals(right);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(_value);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override bool Equals(object? obj)
        => obj is TriggerConditionType name && Equals(name);

    /// <inheritdoc cref="EquatableStringStruct" />
    public bool Equals(TriggerConditionType other)
        => EqualityComparer<string>.Default.Equals(_value, other._value);
}
