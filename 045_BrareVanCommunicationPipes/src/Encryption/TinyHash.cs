/*
 * Turns a string into an int by reading the first four bytes of libsodium's keyed short hash,
 * under a fixed key, as a little-endian integer; equal strings always give equal ints.
 */
using System.Buffers.Binary;

namespace BrareVan.Communication.Pipes.Encryption
{
    internal static class TinyHash
    {
        private static readonly byte[] _smallKey = new byte[]
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };

        internal static int HashAsInt(this string value)
        {
            return BinaryPrimitives.ReadInt32LittleEndian(Sodium.ShortHash.Hash(value, _smallKey));
        }
    }
}
