/*
 * Wraps the address of a security descriptor as an opaque pointer; the descriptor itself is never
 * read, so comparison, hashing and printing act only on the address. It offers a zero check and
 * casts to and from void*, nint and nuint.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Windows.Win32.Security
{
    [DebuggerDisplay("{Value}")]
    [StructLayout(LayoutKind.Sequential)]
    internal readonly unsafe struct PSECURITY_DESCRIPTOR : IEquatable<PSECURITY_DESCRIPTOR>
    {
        internal PSECURITY_DESCRIPTOR(void* value)
        {
            Value = value;
        }

        internal PSECURITY_DESCRIPTOR(nint value)
        {
            Value = (void*)value;
        }

        internal readonly void* Value;

        /// <summary>
        /// Null is the default value holding a zero address, and IsNull is true only for that.
        /// </summary>
        internal static PSECURITY_DESCRIPTOR Null => default;

        internal bool IsNull => (nint)Value == 0;

        /// <summary>
        /// Unwrapping to void* or nint is implicit, while creating a wrapper from a raw pointer or
        /// integer requires an explicit cast.
        /// </summary>
        public static implicit operator void*(PSECURITY_DESCRIPTOR value) => value.Value;

        public static explicit operator PSECURITY_DESCRIPTOR(void* value) => new PSECURITY_DESCRIPTOR(value);

        /// <inheritdoc />
        public static bool operator ==(PSECURITY_DESCRIPTOR left, PSECURITY_DESCRIPTOR right) => left.Value == right.Value;

        /// <inheritdoc />
        public static bool operator !=(PSECURITY_DESCRIPTOR left, PSECURITY_DESCRIPTOR right) => !(left == right);

        /// <inheritdoc />
        public bool Equals(PSECURITY_DESCRIPTOR other) => Value == other.Value;

        /// <inheritdoc />
        public override bool Equals([NotNullWhen(true)] object? obj) => obj is PSECURITY_DESCRIPTOR other && Equals(other);

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Only the low 32 bits of a 64-bit address reach the hash, so distinct descriptors may
            // collide; Equals still compares complete pointers.
            return unchecked((int)Value);
        }

        /// <inheritdoc />
        public override string? ToString()
        {
            // Renders as 0x plus lowercase hex with no padding, so an address of 16 prints as
            // 0x10.
            return $"0x{(nuint)Value:x}";
        }

        /// <inheritdoc/>
        public static implicit operator nint(PSECURITY_DESCRIPTOR value)
        {
            return (nint)value.Value;
        }

        /// <inheritdoc/>
        public static explicit operator PSECURITY_DESCRIPTOR(nint value)
        {
            return new PSECURITY_DESCRIPTOR(value);
        }

        /// <inheritdoc/>
        public static explicit operator PSECURITY_DESCRIPTOR(nuint value)
        {
            return new PSECURITY_DESCRIPTOR((void*)value);
        }
    }
}
