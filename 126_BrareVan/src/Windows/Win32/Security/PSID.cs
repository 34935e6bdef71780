/*
 * Wraps the address of a security identifier as an opaque pointer, never reading the SID it points
 * to, so equality, hashing and formatting all act on the address alone.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Windows.Win32.Security
{
    [DebuggerDisplay("{Value}")]
    [StructLayout(LayoutKind.Sequential)]
    internal readonly unsafe struct PSID : IEquatable<PSID>
    {
        internal PSID(void* value)
        {
            Value = value;
        }

        internal PSID(nint value)
        {
            Value = (void*)value;
        }

        internal readonly void* Value;

        /// <summary>
        /// Default value with a zero pointer; IsNull tests for exactly this.
        /// </summary>
        internal static PSID Null => default;

        internal bool IsNull => (nint)Value == 0;

        /// <summary>
        /// Conversion out to void* or nint is implicit; a raw pointer, nint or nuint becomes a PSID
        /// only by an explicit cast.
        /// </summary>
        public static implicit operator void*(PSID value) => value.Value;

        public static explicit operator PSID(void* value) => new PSID(value);

        /// <inheritdoc />
        public static bool operator ==(PSID left, PSID right) => left.Value == right.Value;

        /// <inheritdoc />
        public static bool operator !=(PSID left, PSID right) => !(left == right);

        /// <inheritdoc />
        public bool Equals(PSID other) => Value == other.Value;

        /// <inheritdoc />
        public override bool Equals([NotNullWhen(true)] object? obj) => obj is PSID other && Equals(other);

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Drops the upper 32 bits of a 64-bit address, so hashes can collide while Equals
            // still compares the whole pointer.
            return unchecked((int)Value);
        }

        /// <inheritdoc />
        public override string? ToString()
        {
            // Unpadded lowercase hex after 0x, so an address of 4095 prints as 0xfff.
            return $"0x{(nuint)Value:x}";
        }

        /// <inheritdoc/>
        public static implicit operator nint(PSID value)
        {
            return (nint)value.Value;
        }

        /// <inheritdoc/>
        public static explicit operator PSID(nint value)
        {
            return new PSID(value);
        }

        /// <inheritdoc/>
        public static explicit operator PSID(nuint value)
        {
            return new PSID((void*)value);
        }
    }
}
