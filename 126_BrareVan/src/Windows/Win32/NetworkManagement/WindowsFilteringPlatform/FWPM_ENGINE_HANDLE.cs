/*
 * Typed wrapper around an opaque native pointer used as a filtering-engine handle, which keeps it
 * from being mixed up with the other handle structs. It adds a zero check, pointer-identity
 * equality, hex formatting and casts to and from void*, nint and nuint.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Windows.Win32.NetworkManagement.WindowsFilteringPlatform
{
    [DebuggerDisplay("{Value}")]
    [StructLayout(LayoutKind.Sequential)]
    internal readonly unsafe struct FWPM_ENGINE_HANDLE : IEquatable<FWPM_ENGINE_HANDLE>
    {
        internal FWPM_ENGINE_HANDLE(void* value)
        {
            Value = value;
        }

        internal FWPM_ENGINE_HANDLE(nint value)
        {
            Value = (void*)value;
        }

        internal readonly void* Value;

        /// <summary>
        /// Null is the default struct, a zero pointer, which is exactly the value IsNull tests for.
        /// </summary>
        internal static FWPM_ENGINE_HANDLE Null => default;

        internal bool IsNull => (nint)Value == 0;

        /// <summary>
        /// Getting out a void* or nint is implicit, but building a handle from a raw pointer or
        /// integer needs an explicit cast.
        /// </summary>
        public static implicit operator void*(FWPM_ENGINE_HANDLE value) => value.Value;

        public static explicit operator FWPM_ENGINE_HANDLE(void* value) => new FWPM_ENGINE_HANDLE(value);

        /// <inheritdoc />
        public static bool operator ==(FWPM_ENGINE_HANDLE left, FWPM_ENGINE_HANDLE right) => left.Value == right.Value;

        /// <inheritdoc />
        public static bool operator !=(FWPM_ENGINE_HANDLE left, FWPM_ENGINE_HANDLE right) => !(left == right);

        /// <inheritdoc />
        public bool Equals(FWPM_ENGINE_HANDLE other) => Value == other.Value;

        /// <inheritdoc />
        public override bool Equals([NotNullWhen(true)] object? obj) => obj is FWPM_ENGINE_HANDLE other && Equals(other);

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Truncates the address to 32 bits, so in a 64-bit process two handles that differ
            // only in the upper half share a hash; Equals still compares the full pointer.
            return unchecked((int)Value);
        }

        /// <inheritdoc />
        public override string? ToString()
        {
            // Lowercase hex with a 0x prefix and no padding, so an address of 255 prints as 0xff.
            return $"0x{(nuint)Value:x}";
        }

        /// <inheritdoc/>
        public static implicit operator nint(FWPM_ENGINE_HANDLE value)
        {
            return (nint)value.Value;
        }

        /// <inheritdoc/>
        public static explicit operator FWPM_ENGINE_HANDLE(nint value)
        {
            return new FWPM_ENGINE_HANDLE(value);
        }

        /// <inheritdoc/>
        public static explicit operator FWPM_ENGINE_HANDLE(nuint value)
        {
            return new FWPM_ENGINE_HANDLE((void*)value);
        }
    }
}
