using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BrareVan.DataStructure;

namespace BrareVan.BrazeWrapper.Models.Types;

/// <summary>
/// Represents an immutable direction for slide-up message.
/// </summary>
[SuppressMessage(category: "Meziantou.Analyzer", checkId: "MA0097:A class that provides Comparison support should also implement the operators", Justification = "Use " + nameof(EquatableStringStruct) + " for this.")]
public readonly struct SlideMessageDirection : IEquatable<SlideMessageDirection>
{
    /// <summary>
    /// Value.
    /// </summary>
    private readonly string _value;

    /// <summary>
    /// Initializes a new instance of the <see cref="SlideMessageDirection"/> struct.
    /// </summary>
    /// <param name="value">String representation of the slide-up message direction type.</param>
    private SlideMessageDirection(string value) => _value = value;

    /// <summary>
    /// Gets TOP (slide message from top).
    /// </summary>
    public static SlideMessageDirection FromTop { get; } = new("TOP");

    /// <summary>
    /// Gets BOTTOM (slide message from bottom).
    /// </summary>
    public static SlideMessageDirection FromBottom { get; } = new("BOTTOM");

    /// <summary>
    /// Creates a new instance of <see cref="SlideMessageDirection"/> from string.
    /// </summary>
    /// <param name="value">String representation of the direction type.</param>
    /// <returns><see cref="SlideMessageDirection"/>.</returns>
    /// <exception cref="ArgumentOutOfRangeException">
    ///     Throw when resources could not be created from the value.
    /// </exception>
    public static SlideMessageDirection FromString(string value)
        => value switch
        {
            "TOP" => FromTop,
            "BOTTOM" => FromBottom,
            _ => throw new ArgumentOutOfRangeException(nameof(value), value, "Unknown slide-up message direction."),
        };

    /// <inheritdoc cref="EquatableStringStruct" />
    public override string ToString() => _value;

    /// <summary>
    /// From <see cref="SlideMessageDirection"/> to string.
    /// </summary>
    /// <param name="value">The slide-up message direction to convert.</param>
    public static implicit operator string(SlideMessageDirection value) => value._value;
    /// <summary>
    /// The property names describe where the message enters the screen. FromTop maps to "TOP" and
    /// FromBottom to "BOTTOM", and FromString is their exact inverse. Any other text throws
    /// ArgumentOutOfRangeException, including lowercase forms and null. A
    /// default(SlideMessageDirection) holds null rather than either direction: its string form is
    /// null, and it compares unequal to both named values.
    /// </summary>
    private bool PrintMembers(System.Text.StringBuilder builder) => false;

    /// <summary>
    /// Is not equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="SlideMessageDirection"/>.</param>
    /// <param name="right">Right <see cref="SlideMessageDirection"/>.</param>
    /// <returns>
    /// <c>true</c> if the values of <see cref="left"/> and <see cref="right"/> not are considered equal; otherwise <c>false</c>.
    /// </returns>
    public static bool operator !=(SlideMessageDirection left, SlideMessageDirection right)
        => !(left == right);

    /// <summary>
    /// Is equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="SlideMessageDirection"/>.</param>
    /// <param name="right">Right <see cref="SlideMessageDirection"/>.</param>
    /// <returns>
    /// <c>true</c> if the values of <see cref="left"/> and <see cref="right"/> are considered equal; otherwise <c>false</c>.
    /// </returns>
    public static bool operator ==(SlideMessageDirection left, SlideMessageDirection right)
        => left.Equals(right);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(_value);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override bool Equals(object? obj)
        => obj is SlideMessageDirection type && Equals(type);

    /// <inheritdoc cref="EquatableStringStruct" />
    public bool Equals(SlideMessageDirection other)
        => EqualityComparer<string>.Default.Equals(_value, other._value);
}
