/*
 * Wraps a UTF-8 byte array as a value type, with conversions from string and byte[] and decoding
 * back to string. Equality compares contents byte by byte, and hashing folds every byte, through
 * the helpers in Utf8StringExtensions. Two instances built from equal text therefore compare equal
 * and hash alike, even though each holds its own array.
 */
using System;
using System.Text;

namespace FeatureConfig.Abstractions;
/// <summary>
/// Struct for `UTF-8` encoded strings, which stores the text as a <see cref="byte[]"/>-array.
/// </summary>
public readonly struct U8String : IEquatable<U8String>
{
    public readonly byte[] Data;
    public U8String(byte[] utf8Chars)
    {
        Data = utf8Chars;
    }

    public U8String(string text)
        : this(Encoding.UTF8.GetBytes(text))
    {
    }

    public override bool Equals(object obj)
        => obj is U8String u8str && Equals(u8str);

    public override int GetHashCode()
        => Data.HashByteArray();

    public override string ToString()
        => Encoding.UTF8.GetString(Data);

    public bool IsEmpty => Length == 0;

    /// <summary>
    /// Length counts bytes, not characters: "é" gives a Length of 2.
    /// </summary>
    public int Length => Data.Length;

    /// <summary>
    /// Implicit conversion methods
    /// </summary>
    public static implicit operator U8String?(string text) =>
        text is null ? (U8String?)null : new U8String(text.ToUtf8Bytes());

    public static implicit operator U8String(string text) 
        => new U8String(text.ToUtf8Bytes());

    public static implicit operator U8String(byte[] utf8Text) => new(utf8Text);

    public static implicit operator U8String?(byte[]? utf8Text) => utf8Text is null ? (U8String?)null : new U8String(utf8Text);

    /// <summary>
    /// Nullable-aware equality: two values compare by bytes, two nulls are equal, and a null never
    /// equals a value.
    /// </summary>
    public static bool operator == (U8String? text, U8String? otherText)
    {
        if (text.HasValue && otherText.HasValue)
            return text.Value.Equals(otherText.Value);
        return text.HasValue == otherText.HasValue;
    }

    public static bool operator != (U8String? text, U8String? otherText)
        => !(text == otherText);
    
    public bool Equals(U8String other) => Utf8StringExtensions.ArrayEquals(Data, other.Data);

    /// <summary>
    /// Returns the raw byte cast to char, so the index steps through bytes; only ASCII text maps
    /// one index to one character.
    /// </summary>
    public char this[int i] => (char)Data[i];

    /// <summary>
    /// An empty string literal (&quot;&quot;)
    /// </summary>
    public static U8String Empty { get; } = new U8String(Array.Empty<byte>());
}
