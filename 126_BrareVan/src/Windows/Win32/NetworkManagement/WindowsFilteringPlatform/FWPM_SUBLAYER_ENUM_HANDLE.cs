/*
 * Typed wrapper around an opaque native pointer that identifies a sublayer enumeration, so it
 * cannot be passed where another handle struct is expected. It provides a zero test,
 * pointer-identity comparison, hex output and conversions with void*, nint and nuint.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Windows.Win32.NetworkManagement.WindowsFilteringPlatform
{
    [DebuggerDisplay("{Value}")]
    [StructLayout(LayoutKind.Sequential)]
    internal readonly unsafe struct FWPM_SUBLAYER_ENUM_HANDLE : IEquatable<FWPM_SUBLAYER_ENUM_HANDLE>
    {
        internal FWPM_SUBLAYER_ENUM_HANDLE(void* value)
        {
            Value = value;
        }

        internal FWPM_SUBLAYER_ENUM_HANDLE(nint value)
        {
            Value = (void*)value;
        }

        internal readonly void* Value;

        /// <summary>
        /// Null is simply default, a zero address, and IsNull reports true for exactly that value.
        /// </summary>
        internal static FWPM_SUBLAYER_ENUM_HANDLE Null => default;

        internal bool IsNull => (nint)Value == 0;

        public static implicit operator void*(FWPM_SUBLAYER_ENUM_HANDLE value) => value.Value;

        /// <summary>
        /// Only unwrapping is implicit; turning a void*, nint or nuint into a handle always takes
        /// an explicit cast.
        /// </summary>
        public static explicit operator FWPM_SUBLAYER_ENUM_HANDLE(void* value) => new FWPM_SUBLAYER_ENUM_HANDLE(value);

        /// <inheritdoc />
        public static bool operator ==(FWPM_SUBLAYER_ENUM_HANDLE left, FWPM_SUBLAYER_ENUM_HANDLE right) => left.Value == right.Value;

        /// <inheritdoc />
        public static bool operator !=(FWPM_SUBLAYER_ENUM_HANDLE left, FWPM_SUBLAYER_ENUM_HANDLE right) => !(left == right);

        /// <inheritdoc />
        public bool Equals(FWPM_SUBLAYER_ENUM_HANDLE other) => Value == other.Value;

        /// <inheritdoc />
        public override bool Equals([NotNullWhen(true)] object? obj) => obj is FWPM_SUBLAYER_ENUM_HANDLE other && Equals(other);

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash keeps only the low 32 bits of the address on 64-bit processes, so
            // collisions are possible, but == and Equals compare the full pointer.
            return unchecked((int)Value);
        }

        /// <inheritdoc />
        public override string? ToString()
        {
            // Prints the address as unpadded lowercase hex after 0x, so 10 shows as 0xa.
            return $"0x{(nuint)Value:x}";
        }

        /// <inheritdoc/>
        public static implicit operator nint(FWPM_SUBLAYER_ENUM_HANDLE value)
        {
            return (nint)value.Value;
        }

        /// <inheritdoc/>
        public static explicit operator FWPM_SUBLAYER_ENUM_HANDLE(nint value)
        {
            // The nint is reinterpreted bit for bit, so a negative value becomes a high address
            // rather than an error.
            return new FWPM_SUBLAYER_ENUM_HANDLE(value);
        }

        /// <inheritdoc/>
        public static explicit operator FWPM_SUBLAYER_ENUM_HANDLE(nuint value)
        {
            return new FWPM_SUBLAYER_ENUM_HANDLE((void*)value);
        }
    }
}
