using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BrareVan.DataStructure;

namespace BrareVan.BrazeWrapper.Models.Types;

/// <summary>
/// Represents an imutable content card type.
/// </summary>
[SuppressMessage(category: "Meziantou.Analyzer", checkId: "MA0097:A class that provides Comparison support should also implement the operators", Justification = "Use " + nameof(EquatableStringStruct) + " for this.")]
public readonly struct ContentCardType : IEquatable<ContentCardType>
{
    /// <summary>
    /// Value.
    /// </summary>
    private readonly string _value;

    /// <summary>
    /// Initializes a new instance of the <see cref="ContentCardType"/> struct.
    /// </summary>
    /// <param name="value">String representation of a content card type.</param>
    private ContentCardType(string value) => _value = value;

    /// <summary>
    /// Gets control.
    /// </summary>
    public static ContentCardType Control { get; } = new("control");

    /// <summary>
    /// Gets short news.
    /// </summary>
    public static ContentCardType ShortNews { get; } = new("short_news");

    /// <summary>
    /// Gets banner image.
    /// </summary>
    public static ContentCardType BannerImage { get; } = new("banner_image");

    /// <summary>
    /// Gets captioned image.
    /// </summary>
    public static ContentCardType CaptionedImage { get; } = new("captioned_image");

    /// <summary>
    /// Creates a new instance of <see cref="ContentCardType"/> from string.
    /// </summary>
    /// <param name="value">String representation of the content card type.</param>
    /// <returns><see cref="ContentCardType"/>.</returns>
    /// <exception cref="ArgumentOutOfRangeException">
    ///     Throw when resources could not be created from the value.
    /// </exception>
    public static ContentCardType FromString(string value)
        => value switch
        {
            "control" => Control,
            "short_news" => ShortNews,
            "banner_image" => BannerImage,
            "captioned_image" => CaptionedImage,
            _ => throw new ArgumentOutOfRangeException(nameof(value), value, "Unknown content card type."),
        };

    /// <summary>
    /// Convert to string.
    /// </summary>
    /// <returns>String value.</returns>
    public override string ToString() => _value;

    /// <summary>
    /// From <see cref="ContentCardType"/> to string.
    /// </summary>
    /// <param name="value">The content card type to convert.</param>
    public static implicit operator string(ContentCardType value) => value._value;

    /// <summary>
    /// The fallback in FromString is the only defence when the service sends a card type not listed
    /// here; unlisted or differently cased text throws ArgumentOutOfRangeException, and null throws
    /// too because no constant arm matches it. Matching is ordinal and case-sensitive, so "Control"
    /// is rejected. A default(ContentCardType) holds a null value: ToString and the string
    /// conversion then return null, it equals only another default, and its hash is 0. PrintMembers
    /// returns false, adding nothing to a builder.
    /// </summary>
    private bool PrintMembers(System.Text.StringBuilder builder) => false;

    /// <summary>
    /// Is not equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="ContentCardType"/>.</param>
    /// <param name="right">Right <see cref="ContentCardType"/>.</param>
    /// <returns>
    /// <c>true</c> if the values of <see cref="left"/> and <see cref="right"/> not are considered equal; otherwise <c>false</c>.
    /// </returns>
    public static bool operator !=(ContentCardType left, ContentCardType right)
        => !(left == right);

    /// <summary>
    /// Is equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="ContentCardType"/>.</param>
    /// <param name="right">Right <see cref="ContentCardType"/>.</param>
    /// <returns>
    /// <c>true</c> if the values of <see cref="left"/> and <see cref="right"/> are considered equal; otherwise <c>false</c>.
    /// </returns>
    public static bool operator ==(ContentCardType left, ContentCardType right)
        => left.Equals(right);

    /// <inheritdoc />
    public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(_value);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is ContentCardType type && Equals(type);

    /// <inheritdoc cref="IEquatable{T}.Equals" />
    public bool Equals(ContentCardType other)
        => EqualityComparer<string>.Default.Equals(_value, other._value);
}
