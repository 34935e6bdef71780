using System;
using System.Text;

namespace BrareVan.LorbeRel.Common.Strings;

/// <summary>
/// Value type over a byte array; equality and hashing compare contents, so two instances with equal
/// bytes are equal even when they hold different arrays.
/// </summary>
public readonly struct U8String : IEquatable<U8String>
{
    /// <summary>
    /// Null for a default-constructed instance, in which case Length, IsEmpty, equality, hashing
    /// and ToString throw.
    /// </summary>
    public readonly byte[] Data;

    /// <summary>
    /// Create a new instance from the utf-8 encoded bytes.
    /// </summary>
    public U8String(byte[] utf8Chars) => Data = utf8Chars;

    /// <summary>
    /// Create a new instance from the provided string.
    /// </summary>
    public U8String(string text) : this(Encoding.UTF8.GetBytes(text))
    {
    }

    /// <summary>
    /// Is empty
    /// </summary>
    public bool IsEmpty => Length == 0;

    public override bool Equals(object? obj)
    {
        if (obj is U8String arr)
        {
            return Equals(arr);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return Data.HashByteArray();
    }

    public override string ToString()
    {
        return Encoding.UTF8.GetString(Data);
    }

    /// <summary>
    /// Length of the instance's byte array.
    /// </summary>
    public int Length => Data.Length;

    /// <summary>
    /// Create an instance using the provided string text. May return null.
    /// </summary>
    public static implicit operator U8String?(string? text)
    {
        // Keeps a null string as a null U8String? instead of throwing inside
        // Encoding.UTF8.GetBytes.
        return text is null ? (U8String?)null : new U8String(text: text);
    }

    /// <summary>
    /// Create an instance using the provided string text.
    /// </summary>
    public static implicit operator U8String(string text)
    {
        return new U8String(text: text);
    }

    public static implicit operator U8String(byte[] utf8Text)
    {
        return new U8String(utf8Chars: utf8Text);
    }

    public static implicit operator U8String?(byte[]? utf8Text)
    {
        return utf8Text is null ? (U8String?)null : new U8String(utf8Chars: utf8Text);
    }

    /// <summary>
    /// Two nulls are equal, null and a value are not, and two values compare their bytes.
    /// </summary>
    public static bool operator ==(U8String? text, U8String? otherText)
    {
        return text is { } t && otherText is { } o ? t.Equals(o) : text.HasValue == otherText.HasValue;
    }

    public static bool operator !=(U8String? text, U8String? otherText)
    {
        return !(text == otherText);
    }

    public bool Equals(U8String other)
    {
        return Data.ArrayEquals(other.Data);
    }

    /// <summary>
    /// Casts one byte to a char, so for multi-byte UTF-8 text the index is a byte offset and the
    /// result is not the decoded character.
    /// </summary>
    public char this[int i] => (char)Data[i];

    /// <summary>
    /// An instance representing an empty string.
    /// </summary>
    public static U8String Empty { get; } = new(Array.Empty<byte>());
}
