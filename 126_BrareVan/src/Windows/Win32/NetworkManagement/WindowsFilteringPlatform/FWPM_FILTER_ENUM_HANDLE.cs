/*
 * Typed wrapper around an opaque native pointer that identifies a filter enumeration, kept
 * distinct from the other handle structs. It offers a zero check, address comparison, hex display
 * and casts between void*, nint and nuint.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Windows.Win32.NetworkManagement.WindowsFilteringPlatform
{
    [DebuggerDisplay("{Value}")]
    [StructLayout(LayoutKind.Sequential)]
    internal readonly unsafe struct FWPM_FILTER_ENUM_HANDLE : IEquatable<FWPM_FILTER_ENUM_HANDLE>
    {
        internal FWPM_FILTER_ENUM_HANDLE(void* value)
        {
            Value = value;
        }

        internal FWPM_FILTER_ENUM_HANDLE(nint value)
        {
            Value = (void*)value;
        }

        internal readonly void* Value;

        /// <summary>
        /// The default struct holds a zero pointer, and IsNull compares through nint against zero,
        /// so Null.IsNull is true.
        /// </summary>
        internal static FWPM_FILTER_ENUM_HANDLE Null => default;

        internal bool IsNull => (nint)Value == 0;

        public static implicit operator void*(FWPM_FILTER_ENUM_HANDLE value) => value.Value;

        /// <summary>
        /// Wrapping a raw void* requires an explicit cast, while unwrapping to void* or nint
        /// happens implicitly.
        /// </summary>
        public static explicit operator FWPM_FILTER_ENUM_HANDLE(void* value) => new FWPM_FILTER_ENUM_HANDLE(value);

        /// <inheritdoc />
        public static bool operator ==(FWPM_FILTER_ENUM_HANDLE left, FWPM_FILTER_ENUM_HANDLE right) => left.Value == right.Value;

        /// <inheritdoc />
        public static bool operator !=(FWPM_FILTER_ENUM_HANDLE left, FWPM_FILTER_ENUM_HANDLE right) => !(left == right);

        /// <inheritdoc />
        public bool Equals(FWPM_FILTER_ENUM_HANDLE other) => Value == other.Value;

        /// <inheritdoc />
        public override bool Equals([NotNullWhen(true)] object? obj) => obj is FWPM_FILTER_ENUM_HANDLE other && Equals(other);

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // In a 64-bit process only the low 32 bits of the address feed the hash; equality is
            // unaffected because it compares whole pointers.
            return unchecked((int)Value);
        }

        /// <inheritdoc />
        public override string? ToString()
        {
            // Hex without leading zeros, so an address of 4096 renders as 0x1000.
            return $"0x{(nuint)Value:x}";
        }

        /// <inheritdoc/>
        public static implicit operator nint(FWPM_FILTER_ENUM_HANDLE value)
        {
            return (nint)value.Value;
        }

        /// <inheritdoc/>
        public static explicit operator FWPM_FILTER_ENUM_HANDLE(nint value)
        {
            return new FWPM_FILTER_ENUM_HANDLE(value);
        }

        /// <inheritdoc/>
        public static explicit operator FWPM_FILTER_ENUM_HANDLE(nuint value)
        {
            // A nuint goes straight to void*, so addresses above nint.MaxValue keep their bit
            // pattern.
            return new FWPM_FILTER_ENUM_HANDLE((void*)value);
        }
    }
}
