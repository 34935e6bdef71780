/*
 * Small stateless array helpers used by the pipe code: random bytes from libsodium, a map over
 * arrays, concatenation of byte chunks, byte-by-byte equality, and a hex listing of hash sets for
 * logs.
 */
using Sodium;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BrareVan.Communication.Pipes.Common
{
    internal static class ArrayExtensions
    {
        internal static byte[] GetRandomBytes(int count)
        {
            return SodiumCore.GetRandomBytes(count);
        }

        /// <summary>
        /// Maps each element into a new array of the same length and keeps the order; an empty
        /// input returns the shared empty array instead of allocating.
        /// </summary>
        internal static TResult[] SelectAs<TSource, TResult>(this TSource[] items, Func<TSource, TResult> transform)
        {
            if (items.Length == 0)
            {
                return Array.Empty<TResult>();
            }

            var results = new TResult[items.Length];

            for (int i = 0; i < items.Length; i++)
            {
                results[i] = transform(items[i]);
            }

            return results;
        }

        public static T? Find<T>(this T[] items, Predicate<T?> predicate)
        {
            return Array.Find(items, predicate);
        }

        /// <summary>
        /// Copies the chunks back to back in argument order. For chunks of 4, 24 and 26 bytes the
        /// result is 54 bytes, and the third chunk starts at offset 28.
        /// </summary>
        internal static byte[] ConcatChunks(params byte[][] chunks)
        {
            int index = 0;
            var array = new byte[chunks.Sum(d => d.Length)];
            foreach (byte[] bytes in chunks)
            {
                Buffer.BlockCopy(bytes, 0, array, index, bytes.Length);
                index += bytes.Length;
            }

            return array;
        }

        /// <summary>
        /// Arrays of different length are unequal without looking at their contents; otherwise the
        /// first differing byte ends the scan.
        /// </summary>
        internal static bool IsEqual(this byte[] data, byte[] other)
        {
            if (data.Length != other.Length)
            {
                return false;
            }

            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] != other[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Produces a comma-separated list of quoted hex strings such as 'ab01', 'cd02', and prints
        /// 'null' for a null entry; comparing the running index with the count leaves out the comma
        /// after the last entry.
        /// </summary>
        internal static string Format(this HashSet<byte[]> hashSet)
        {
            int index = 1;
            int count = hashSet.Count;
            var sb = new StringBuilder(count * (32 + 3));

            foreach (byte[]? hash in hashSet)
            {
                if (hash == null)
                {
                    sb.Append($"'null'");
                }
                else
                {
                    sb.Append('\'').Append(Sodium.Utilities.BinaryToHex(hash)).Append('\'');
                }

                if (count != index)
                {
                    sb.Append(", ");
                }

                index++;
            }

            return sb.ToString();
        }
    }
}
