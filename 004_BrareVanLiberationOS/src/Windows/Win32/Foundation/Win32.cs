using System;

namespace Windows.Win32.Foundation
{
    /// <summary>
    /// Represents a null-terminated string of Unicode constant (16-bit) characters.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal readonly unsafe struct PCWSTR : System.IEquatable<PCWSTR>
    {
        /// <summary>
        /// The raw pointer value, which is safest not accessing directly unless in a <see langword="fixed"/> statement.
        /// </summary>
        internal readonly char* Value;

        /// <summary>
        /// Initializes a new instance of the <see cref="PCWSTR"/> struct.
        /// </summary>
        /// <param name="value">The raw pointer value, which is safest not accessing directly unless in a <see langword="fixed"/> statement.</param>
        internal PCWSTR(char* value) => this.Value = value;

        /// <summary>
        /// Allows instances of this struct to be (unsafe) passed as the original pointer type.
        /// </summary>
        /// <param name="value">The struct instance to convert.</param>
        public static explicit operator char*(PCWSTR value) => value.Value;

        /// <summary>
        /// Allows pointer types to be directly assigned to instances of this struct.
        /// </summary>
        /// <param name="value">The pointer value to convert.</param>
        public static implicit operator PCWSTR(char* value) => new PCWSTR(value);

        /// <inheritdoc/>
        public bool Equals(PCWSTR other) => this.Value == other.Value;

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is PCWSTR other && this.Equals(other);

        /// <inheritdoc/>
        public override int GetHashCode() => unchecked((int)this.Value);

        /// <summary>
        /// Gets the number of characters in the string.
        /// </summary>
        internal int Length
        {
            // Walks to the null terminator, so the pointer must reference a terminated buffer. A
            // null pointer leaves p equal to Value, which gives a length of 0.
            get
            {
                char* p = this.Value;
                if (p is not null)
                {
                    while (*p != 0)
                    {
                        p++;
                    }
                }

                // The checked cast throws OverflowException instead of wrapping when a string is
                // longer than int.MaxValue characters.
                return checked((int)(p - this.Value));
            }
        }

        /// <inheritdoc/>
        public override string ToString() => this.Value is not null ? new string(this.Value) : null;

        /// <summary>
        /// Gets a span for this string, not including the null-terminator.
        /// </summary>
        internal ReadOnlySpan<char> AsSpan() => this.Value is not null ? new ReadOnlySpan<char>(this.Value, this.Length) : default;

        /// <summary>
        /// Backs the DebuggerDisplay attribute, so the debugger shows the pointed-to text and not
        /// the address. A null pointer shows as null.
        /// </summary>
        private string DebuggerDisplay => this.ToString();
    }
}

namespace Windows.Win32.Foundation
{
    /// <summary>
    /// Represents a null-terminated string of Unicode (16-bit) characters.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay,nq}")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal readonly unsafe struct PWSTR : System.IEquatable<PWSTR>
    {
        /// <summary>
        /// The raw pointer value, which is safest not accessing directly unless in a <see langword="fixed"/> statement.
        /// </summary>
        internal readonly char* Value;

        /// <summary>
        /// Initializes a new instance of the <see cref="PWSTR"/> struct.
        /// </summary>
        /// <param name="value">The raw pointer value, which is safest not accessing directly unless in a <see langword="fixed"/> statement.</param>
        internal PWSTR(char* value) => this.Value = value;

        /// <summary>
        /// Initializes a new instance of the <see cref="PWSTR"/> struct.
        /// </summary>
        /// <param name="value">The raw pointer value, which is safest not accessing directly unless in a <see langword="fixed"/> statement.</param>
        internal PWSTR(nint value)
            : this((char*)value)
        {
        }

        /// <summary>
        /// Allows pointer types to be directly extracted from instances of this struct.
        /// </summary>
        /// <param name="value">The struct instance to extract from.</param>
        public static implicit operator char*(PWSTR value) => value.Value;

        /// <summary>
        /// Allows pointer types to be directly assigned to instances of this struct.
        /// </summary>
        /// <param name="value">The pointer value to convert.</param>
        public static implicit operator PWSTR(char* value) => new PWSTR(value);

        /// <inheritdoc/>
        public static bool operator ==(PWSTR left, PWSTR right) => left.Value == right.Value;

        /// <inheritdoc/>
        public static bool operator !=(PWSTR left, PWSTR right) => !(left == right);

        /// <inheritdoc/>
        public bool Equals(PWSTR other) => this.Value == other.Value;

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is PWSTR other && this.Equals(other);

        /// <inheritdoc/>
        public override int GetHashCode() => unchecked((int)this.Value);

        /// <inheritdoc/>
        public override string ToString() => new PCWSTR(this.Value).ToString();

        /// <inheritdoc cref="PCWSTR.op_Implicit(Windows.Win32.Foundation.PWSTR)" />
        public static implicit operator PCWSTR(PWSTR value) => new PCWSTR(value.Value);

        /// <inheritdoc cref="PCWSTR.Length" />
        internal int Length
        {
            // Delegates to PCWSTR so both wrappers measure length the same way. A null pointer
            // gives 0.
            get
            {
                return new PCWSTR(this.Value).Length;
            }
        }

        /// <summary>
        /// Gets a read-write span for this string, not including the null-terminator.
        /// </summary>
        /// <returns>The span.</returns>
        internal Span<char> AsSpan() => this.Value is not null ? new Span<char>(this.Value, this.Length) : default;

        /// <summary>
        /// Read by the DebuggerDisplay attribute, whose nq specifier drops the surrounding quotes.
        /// </summary>
        private string DebuggerDisplay => this.ToString();
    }
}
