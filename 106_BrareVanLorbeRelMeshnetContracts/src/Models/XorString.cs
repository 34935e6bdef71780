/*
 * Wraps a byte array whose text form comes from a static Decryptor shared by every instance.
 * Without a Decryptor, ToString returns an empty string.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Models;

public struct XorString
{
    public static Func<byte[], string>? Decryptor;

    [JsonPropertyName("data")]
    public byte[] Data { get; set; }

    public static XorString BuildNew(byte[] textBytes)
    {
        return new XorString
        {
            Data = textBytes
        };
    }

    /// <summary>
    /// Hashes by array length only, which stays consistent with Equals because equal byte sequences
    /// always have equal lengths. Different contents of the same length still collide.
    /// </summary>
    public override int GetHashCode()
    {
        return Data.Length;
    }

    /// <summary>
    /// Compares contents byte by byte, not by array reference, so two instances with copied bytes
    /// are equal.
    /// </summary>
    public override bool Equals(object? obj)
    {
        if (obj is XorString other)
        {
            return Data.AsSpan().SequenceEqual(other.Data);
        }

        return false;
    }

    public override string ToString()
    {
        if (Decryptor != null)
        {
            return Decryptor.Invoke(Data);
        }

        return string.Empty;
    }
};
