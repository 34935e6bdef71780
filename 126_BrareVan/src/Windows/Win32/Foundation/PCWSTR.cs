/*
 * Wraps a raw pointer to a read-only, NUL-terminated UTF-16 string for interop; equality uses
 * pointer identity, while length, span and string conversions scan to the terminator on every
 * call.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Windows.Win32.Foundation
{
    /// <summary>Represents a pointer to a constant, null-terminated string of 16-bit Unicode characters.</summary>
    [DebuggerDisplay("{DebuggerDisplay}")]
    [StructLayout(LayoutKind.Sequential)]
    internal readonly unsafe struct PCWSTR : IEquatable<PCWSTR>
    {
        internal readonly char* Value;

        internal PCWSTR(char* value) => Value = value;

        public static explicit operator char*(PCWSTR value) => value.Value;

        public static implicit operator PCWSTR(char* value) => new PCWSTR(value);

        /// <inheritdoc />
        public bool Equals(PCWSTR other) => (nint)Value == (nint)other.Value;

        /// <inheritdoc />
        public override bool Equals(object? obj) => obj is PCWSTR other && Equals(other);

        /// <inheritdoc />
        public override int GetHashCode() => unchecked((int)Value);

        /// <summary>
        /// Counts characters before the first NUL, so a buffer of a, b, NUL gives 2; a null pointer
        /// gives 0, and a length above int.MaxValue throws OverflowException.
        /// </summary>
        internal int Length
        {
            get
            {
                var ptr = Value;

                if (ptr == null)
                {
                    return 0;
                }

                while (*ptr != '\0')
                {
                    ptr++;
                }

                return checked((int)(ptr - Value));
            }
        }

        /// <inheritdoc />
        public override string? ToString() => Value == null ? null : new string(Value);

        /// <summary>
        /// A null pointer yields an empty span; otherwise the span covers Length characters and
        /// stays valid only as long as the pointed-to memory does.
        /// </summary>
        internal ReadOnlySpan<char> AsSpan() => Value == null ? default : new ReadOnlySpan<char>(Value, Length);

        private string? DebuggerDisplay => ToString();
    }
}
