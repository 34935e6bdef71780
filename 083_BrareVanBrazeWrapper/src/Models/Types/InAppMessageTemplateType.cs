using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BrareVan.DataStructure;

namespace BrareVan.BrazeWrapper.Models.Types;

/// <summary>
/// Represents an immutable in-app message template type.
/// </summary>
[SuppressMessage(category: "Meziantou.Analyzer", checkId: "MA0097:A class that provides Comparison support should also implement the operators", Justification = "Use " + nameof(EquatableStringStruct) + " for this.")]
public readonly struct InAppMessageTemplateType : IEquatable<InAppMessageTemplateType>
{
    /// <summary>
    /// Value.
    /// </summary>
    private readonly string _value;

    /// <summary>
    /// Initializes a new instance of the <see cref="InAppMessageTemplateType"/> struct.
    /// </summary>
    /// <param name="value">String representation of the message template type.</param>
    private InAppMessageTemplateType(string value) => _value = value;

    /// <summary>
    /// Gets unknown.
    /// </summary>
    public static InAppMessageTemplateType Unknown { get; } = new(string.Empty);

    /// <summary>
    /// Gets HTML.
    /// </summary>
    public static InAppMessageTemplateType Html { get; } = new("HTML");

    /// <summary>
    /// Gets slide-up.
    /// </summary>
    public static InAppMessageTemplateType SlideUp { get; } = new("SLIDEUP");

    /// <summary>
    /// Creates a new instance of <see cref="InAppMessageTemplateType"/> from string.
    /// </summary>
    /// <param name="value">String representation of the template type.</param>
    /// <returns><see cref="InAppMessageTemplateType"/>.</returns>
    /// <exception cref="ArgumentOutOfRangeException">
    ///     Throw when resources could not be created from the value.
    /// </exception>
    public static InAppMessageTemplateType FromString(string value)
        => value switch
        {
            "HTML" => Html,
            "SLIDEUP" => SlideUp,
            _ => throw new ArgumentOutOfRangeException(nameof(value), value, "Unknown message template type."),
        };

    /// <inheritdoc cref="EquatableStringStruct" />
    public override string ToString() => _value;

    /// <summary>
    /// From <see cref="InAppMessageTemplateType"/> to string.
    /// </summary>
    /// <param name="value">The template type to convert.</param>
    public static implicit operator string(InAppMessageTemplateType value) => value._value;
    /// <summary>
    /// FromString never returns Unknown: an empty string falls to the throwing arm like any other
    /// unlisted text, so Unknown only comes from the static property. Matching is ordinal, so
    /// "html" or "SlideUp" throws ArgumentOutOfRangeException, and so does null. A
    /// default(InAppMessageTemplateType) holds null rather than Unknown's value, so the two compare
    /// unequal. Its string form is null and its hash is 0.
    /// </summary>
    private bool PrintMembers(System.Text.StringBuilder builder) => false;

    /// <summary>
    /// Is not equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="InAppMessageTemplateType"/>.</param>
    /// <param name="right">Right <see cref="InAppMessageTemplateType"/>.</param>
    /// <returns>
    /// <c>true</c> if the values of <see cref="left"/> and <see cref="right"/> not are considered equal; otherwise <c>false</c>.
    /// </returns>
    public static bool operator !=(InAppMessageTemplateType left, InAppMessageTemplateType right)
        => !(left == right);

    /// <summary>
    /// Is equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="InAppMessageTemplateType"/>.</param>
    /// <param name="right">Right <see cref="InAppMessageTemplateType"/>.</param>
    /// <returns>
    /// <c>true</c> if the values of <see cref="left"/> and <see cref="right"/> are considered equal; otherwise <c>false</c>.
    /// </returns>
    public static bool operator ==(InAppMessageTemplateType left, InAppMessageTemplateType right)
        => left.Equals(right);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(_value);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override bool Equals(object? obj)
        => obj is InAppMessageTemplateType type && Equals(type);

    /// <inheritdoc cref="EquatableStringStruct" />
    public bool Equals(InAppMessageTemplateType other)
        => EqualityComparer<string>.Default.Equals(_value, other._value);
}
