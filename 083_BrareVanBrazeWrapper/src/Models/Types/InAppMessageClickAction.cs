using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BrareVan.DataStructure;

namespace BrareVan.BrazeWrapper.Models.Types;

/// <summary>
/// Click action type when user clicks a button in in-app message.
/// </summary>
[SuppressMessage(category: "Meziantou.Analyzer", checkId: "MA0097:A class that provides Comparison support should also implement the operators", Justification = "Use " + nameof(EquatableStringStruct) + " for this.")]
public readonly struct InAppMessageClickAction : IEquatable<InAppMessageClickAction>
{
    /// <summary>
    /// Value.
    /// </summary>
    private readonly string _value;

    /// <summary>
    /// Initializes a new instance of the <see cref="InAppMessageClickAction"/> struct.
    /// </summary>
    /// <param name="value">String representation of the click action.</param>
    private InAppMessageClickAction(string value) => _value = value;

    /// <summary>
    /// Gets URI.
    /// </summary>
    public static InAppMessageClickAction Uri { get; } = new("URI");

    /// <summary>
    /// Gets none.
    /// </summary>
    public static InAppMessageClickAction None { get; } = new("NONE");

    /// <summary>
    /// Creates a new instance of <see cref="InAppMessageClickAction"/> from string.
    /// </summary>
    /// <param name="value">String representation of the click action.</param>
    /// <returns><see cref="InAppMessageClickAction"/>.</returns>
    /// <exception cref="ArgumentOutOfRangeException">
    ///     Throw when resources could not be created from the value.
    /// </exception>
    public static InAppMessageClickAction FromString(string value)
        => value switch
        {
            "URI" => Uri,
            "NONE" => None,
            _ => throw new ArgumentOutOfRangeException(nameof(value), value, "Unknown in-app message click action."),
        };

    /// <inheritdoc cref="EquatableStringStruct" />
    public override string ToString() => _value;

    /// <summary>
    /// From <see cref="InAppMessageClickAction"/> to string.
    /// </summary>
    /// <param name="value">The click action to convert.</param>
    public static implicit operator string(InAppMessageClickAction value) => value._value;

    /// <summary>
    /// FromString accepts only the uppercase codes "URI" and "NONE"; "uri", null or any other text
    /// throws ArgumentOutOfRangeException. This differs from PushActionType, whose codes for the
    /// same ideas are "ab_uri" and "ab_none". The two types do not convert into each other. A
    /// default(InAppMessageClickAction) holds null, so it equals neither named action and its
    /// string form is null.
    /// </summary>
    private bool PrintMembers(System.Text.StringBuilder builder) => false;

    /// <summary>
    /// Is not equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="InAppMessageClickAction"/>.</param>
    /// <param name="right">Right <see cref="InAppMessageClickAction"/>.</param>
    /// <returns>
    /// <c>true</c> if the values of <see cref="left"/> and <see cref="right"/> not are considered equal; otherwise <c>false</c>.
    /// </returns>
    public static bool operator !=(InAppMessageClickAction left, InAppMessageClickAction right)
        => !(left == right);

    /// <summary>
    /// Is equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="InAppMessageClickAction"/>.</param>
    /// <param name="right">Right <see cref="InAppMessageClickAction"/>.</param>
    /// <returns>
    /// <c>true</c> if the values of <see cref="left"/> and <see cref="right"/> are considered equal; otherwise <c>false</c>.
    /// </returns>
    public static bool operator ==(InAppMessageClickAction left, InAppMessageClickAction right)
        => left.Equals(right);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(_value);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override bool Equals(object? obj)
        => obj is InAppMessageClickAction type && Equals(type);

    /// <inheritdoc cref="EquatableStringStruct" />
    public bool Equals(InAppMessageClickAction other)
        => EqualityComparer<string>.Default.Equals(_value, other._value);
}
