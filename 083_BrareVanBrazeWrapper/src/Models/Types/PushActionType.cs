using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BrareVan.DataStructure;

namespace BrareVan.BrazeWrapper.Models.Types;

/// <summary>
/// Action type of the push notification.
/// </summary>
[SuppressMessage(category: "Meziantou.Analyzer", checkId: "MA0097:A class that provides Comparison support should also implement the operators", Justification = "Use " + nameof(EquatableStringStruct) + " for this.")]
public readonly struct PushActionType : IEquatable<PushActionType>
{
    /// <summary>
    /// Value.
    /// </summary>
    private readonly string _value;

    /// <summary>
    /// Initializes a new instance of the <see cref="PushActionType"/> struct.
    /// </summary>
    /// <param name="value">String representation of the action type.</param>
    private PushActionType(string value) => _value = value;

    /// <summary>
    /// Gets none.
    /// </summary>
    public static PushActionType None { get; } = new("ab_none");

    /// <summary>
    /// Gets URI.
    /// </summary>
    public static PushActionType Uri { get; } = new("ab_uri");

    /// <summary>
    /// Creates a new instance of <see cref="PushActionType"/> from string.
    /// </summary>
    /// <param name="value">String representation of the action type.</param>
    /// <returns><see cref="PushActionType"/>.</returns>
    /// <exception cref="ArgumentOutOfRangeException">
    ///     Throw when resources could not be created from the value.
    /// </exception>
    public static PushActionType FromString(string value)
        => value switch
        {
            "ab_none" => None,
            "ab_uri" => Uri,
            _ => throw new ArgumentOutOfRangeException(nameof(value), value, "Unknown action type."),
        };

    /// <inheritdoc cref="EquatableStringStruct" />
    public override string ToString() => _value;

    /// <summary>
    /// From <see cref="PushActionType"/> to string.
    /// </summary>
    /// <param name="value">The action type to convert.</param>
    public static implicit operator string(PushActionType value) => value._value;
    /// <summary>
    /// The codes carry an "ab_" prefix and are matched whole and case-sensitively. "none", "uri",
    /// null or any other text throws ArgumentOutOfRangeException. InAppMessageClickAction uses
    /// different codes for the same ideas, so values read from a push payload must be parsed with
    /// this type. A default(PushActionType) holds null, equals neither named action, and has hash
    /// 0.
    /// </summary>
    private bool PrintMembers(System.Text.StringBuilder builder) => false;

    /// <summary>
    /// Is not equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="PushActionType"/>.</param>
    /// <param name="right">Right <see cref="PushActionType"/>.</param>
    /// <returns>
    /// <c>true</c> if the values of <see cref="left"/> and <see cref="right"/> not are considered equal; otherwise <c>false</c>.
    /// </returns>
    public static bool operator !=(PushActionType left, PushActionType right)
        => !(left == right);

    /// <summary>
    /// Is equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="PushActionType"/>.</param>
    /// <param name="right">Right <see cref="PushActionType"/>.</param>
    /// <returns>
    /// <c>true</c> if the values of <see cref="left"/> and <see cref="right"/> are considered equal; otherwise <c>false</c>.
    /// </returns>
    public static bool operator ==(PushActionType left, PushActionType right)
        => left.Equals(right);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(_value);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override bool Equals(object? obj)
        => obj is PushActionType type && Equals(type);

    /// <inheritdoc cref="EquatableStringStruct" />
    public bool Equals(PushActionType other)
        => EqualityComparer<string>.Default.Equals(_value, other._value);
}
