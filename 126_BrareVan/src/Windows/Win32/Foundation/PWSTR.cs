/*
 * Writable counterpart of PCWSTR that converts implicitly to and from char* and to PCWSTR, and
 * hands Length and ToString to PCWSTR so both types scan strings the same way.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Windows.Win32.Foundation
{
    /// <summary>Represents a pointer to a null-terminated string of 16-bit Unicode characters.</summary>
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    [StructLayout(LayoutKind.Sequential)]
    internal readonly unsafe struct PWSTR : IEquatable<PWSTR>
    {
        internal readonly char* Value;

        internal PWSTR(char* value) => Value = value;

        internal PWSTR(nint value) => Value = (char*)value;

        public static implicit operator char*(PWSTR value) => value.Value;

        public static implicit operator PWSTR(char* value) => new PWSTR(value);

        /// <summary>
        /// Compares addresses only, so two separate buffers holding the same text are unequal.
        /// </summary>
        public static bool operator ==(PWSTR left, PWSTR right) => left.Value == right.Value;

        public static bool operator !=(PWSTR left, PWSTR right) => !(left == right);

        /// <inheritdoc />
        public bool Equals(PWSTR other) => (nint)Value == (nint)other.Value;

        /// <inheritdoc />
        public override bool Equals(object? obj) => obj is PWSTR other && Equals(other);

        /// <inheritdoc />
        public override int GetHashCode() => unchecked((int)Value);

        /// <inheritdoc />
        public override string? ToString() => new PCWSTR(Value).ToString();

        public static implicit operator PCWSTR(PWSTR value) => new PCWSTR(value.Value);

        internal int Length => new PCWSTR(Value).Length;

        /// <summary>
        /// Writable span over the characters before the terminator, or empty for a null pointer;
        /// writing a NUL inside it shortens later Length results.
        /// </summary>
        internal Span<char> AsSpan() => Value == null ? default : new Span<char>(Value, Length);

        private string? DebuggerDisplay => ToString();
    }
}
