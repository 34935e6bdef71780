namespace Windows.Win32.Networking.WinSock
{
    /// <summary>
    /// Defines [ROD] bit flags that are used in the <c>NL_INTERFACE_OFFLOAD_ROD</c> structure to describe the offloaded routing capabilities of a network interface.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal struct NL_INTERFACE_OFFLOAD_ROD
    {
        /// <summary>
        /// Holds eight 1-bit flags: bit 0 is NlChecksumSupported and bit 7 is
        /// TlGiantSendOffloadSupported. For example, 0b0000_0101 reads as NlChecksumSupported and
        /// TlDatagramChecksumSupported set, with all others clear.
        /// </summary>
        internal byte _bitfield;

        /// <summary>
        /// <para>If this value is zero, then the IP layer computes the checksum for any packet sent over the indicated interface. Conversely, if this value is 1, then the IP layer need not calculate the checksum. <b>NlChecksumSupported</b> is a 1-bit bit-field member.</para>
        /// </summary>
        internal bool NlChecksumSupported
        {
            // Tests only bit 0; the other seven bits have no effect on this flag.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            readonly get => ((int)this._bitfield & 0b1) != 0;
            // The mask arithmetic is done in int because ~0b1 is -2, so the result is cast back to
            // byte. Only bit 0 changes; the other flags are kept.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            set => this._bitfield = unchecked((byte)(value ? (this._bitfield | 0b1) : (this._bitfield & ~0b1)));
        }

        /// <summary>
        /// <para>If this value is zero, then the IP layer must set any IP options present in the header of the outgoing packet. However, if this bit has value 1, then the IP layer need not do this. If the bit value is one, then the IP layer knows that the network interface sets the IP options from the packet header. (The IP layer does not itself guarantee the correctness of any IP options set by the upper layers.) <b>NlOptionsSupported</b> is a 1-bit bit-field member.</para>
        /// </summary>
        internal bool NlOptionsSupported
        {
            // Tests only bit 1.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            readonly get => ((int)this._bitfield & 0b10) != 0;
            // Sets or clears bit 1 and keeps the remaining bits.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            set => this._bitfield = unchecked((byte)(value ? (this._bitfield | 0b10) : (this._bitfield & ~0b10)));
        }

        /// <summary>
        /// <para>If this value is zero, then the IP layer must compute the checksum for any packet it receives from the interface. However, if the value is one, then the IP layer need not compute the checksum. <b>TlDatagramChecksumSupported</b> is a 1-bit bit-field member.</para>
        /// </summary>
        internal bool TlDatagramChecksumSupported
        {
            // Tests only bit 2.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            readonly get => ((int)this._bitfield & 0b100) != 0;
            // Sets or clears bit 2 and keeps the remaining bits.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            set => this._bitfield = unchecked((byte)(value ? (this._bitfield | 0b100) : (this._bitfield & ~0b100)));
        }

        /// <summary>
        /// <para>If this value is zero, then the IP layer must compute the checksum for any packet it receives from the interface. However, if the value is one, then the IP layer need not compute the checksum. <b>TlStreamChecksumSupported</b> is a 1-bit bit-field member.</para>
        /// </summary>
        internal bool TlStreamChecksumSupported
        {
            // Tests only bit 3.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            readonly get => ((int)this._bitfield & 0b1000) != 0;
            // Sets or clears bit 3 and keeps the remaining bits.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            set => this._bitfield = unchecked((byte)(value ? (this._bitfield | 0b1000) : (this._bitfield & ~0b1000)));
        }

        /// <summary>
        /// <para>If this value is zero, then the IP layer must process the IP options in packets it receives. However, if the value is one, then the IP layer need not process the options. If the bit is one, then the IP layer knows that the network interface reads the IP options from the header. (The IP layer does not itself test or validate the IP options, which must be taken care of by the upper layers.) <b>TlStreamOptionsSupported</b> is a 1-bit bit-field member.</para>
        /// </summary>
        internal bool TlStreamOptionsSupported
        {
            // Tests only bit 4.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            readonly get => ((int)this._bitfield & 0b10000) != 0;
            // Sets or clears bit 4 and keeps the remaining bits.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            set => this._bitfield = unchecked((byte)(value ? (this._bitfield | 0b10000) : (this._bitfield & ~0b10000)));
        }

        /// <summary>
        /// If this value is zero, the stack is unaware of the offload capabilities - must take slower path. If <b>FastPathCompatible</b> is not zero, the stack can avoid slower execution paths for corresponding offload capabilities. <b>FastPathCompatible</b> 1-bit bit-field member.
        /// </summary>
        internal bool FastPathCompatible
        {
            // Tests only bit 5.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            readonly get => ((int)this._bitfield & 0b100000) != 0;
            // Sets or clears bit 5 and keeps the remaining bits.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            set => this._bitfield = unchecked((byte)(value ? (this._bitfield | 0b100000) : (this._bitfield & ~0b100000)));
        }

        /// <summary>
        /// <para>If this value is zero, then the transport layer will use its own procedure to segment large send packets. However, if the value is one, then the interface will offload the segmentation of large send packets. <b>TlLargeSendOffloadSupported</b> is a 1-bit bit-field member.</para>
        /// </summary>
        internal bool TlLargeSendOffloadSupported
        {
            // Tests only bit 6.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            readonly get => ((int)this._bitfield & 0b1000000) != 0;
            // Sets or clears bit 6 and keeps the remaining bits.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            set => this._bitfield = unchecked((byte)(value ? (this._bitfield | 0b1000000) : (this._bitfield & ~0b1000000)));
        }

        /// <summary>
        /// <para>If this value is zero, then the transport layer will use its own procedure to segment large send packets. However, if the value is one, then the interface will offload the segmentation of large send packets. <b>TlGiantSendOffloadSupported</b> is a 1-bit bit-field member.</para>
        /// </summary>
        internal bool TlGiantSendOffloadSupported
        {
            // Tests only bit 7, the highest bit of the byte.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            readonly get => ((int)this._bitfield & 0b10000000) != 0;
            // Sets or clears bit 7. ~0b10000000 as an int is -129, and the byte cast trims it back
            // to 0x7F for the clear case.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            set => this._bitfield = unchecked((byte)(value ? (this._bitfield | 0b10000000) : (this._bitfield & ~0b10000000)));
        }
    }
}

namespace Windows.Win32.Networking.WinSock
{
    /// <summary>
    /// Represents the scope of a socket address. This structure is defined only if <c>IPV6_SCOPE_ID_LH</c> is declared. Note that generic programs with IPv6-specific code can be simplified if they declare <c>IPV6_SCOPE_ID_LH</c>.
    /// </summary>
    /// <remarks>
    /// <para>This structure is used to access values within the SCOPE_ID type, which eliminates the need for typecasting.</para>
    /// <para>For more information, see <a href="https://learn.microsoft.com/windows/win32/api/ws2ipdef/ns-ws2ipdef-scope_id">SCOPE_ID</a>.</para>
    /// </remarks>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal struct SCOPE_ID
    {
        /// <summary>
        /// A single 32-bit value that holds both Zone and Level packed together.
        /// </summary>
        internal _Anonymous_e__Union Anonymous;

        /// <summary>
        /// <para>Value of the zone indices for the scope. The <b>Zone</b> member variable says which zone is being referred to, out of the zones that are available. This member variable is sufficient in most cases.</para>
        /// </summary>
        internal uint Zone
        {
            // Forwards through the union to the packed 28-bit field.
            readonly get => this.Anonymous.Anonymous.Zone;
            set => this.Anonymous.Anonymous.Zone = value;
        }

        /// <summary>
        /// <para>Identifies the zone as being of a particular type (global or local). The <b>Level</b> member variable allows filtering if multiple domains are available. This member variable makes it possible, though not mandatory, to filter the set of zones down to those that are of a particular level type. If not specified, then the <b>Zone</b> member variable alone suffices to specify which zone is being referred to.</para>
        /// </summary>
        internal byte Level
        {
            // Forwards through the union to the packed 4-bit field.
            readonly get => this.Anonymous.Anonymous.Level;
            set => this.Anonymous.Anonymous.Level = value;
        }

        /// <summary>
        /// Explicit layout places Anonymous and Value at the same offset, so both views share the
        /// same four bytes.
        /// </summary>
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal struct _Anonymous_e__Union
        {
            /// <summary>
            /// This is the bit-field view of the shared 32 bits.
            /// </summary>
            [global::System.Runtime.InteropServices.FieldOffset(0)]
            internal _Anonymous_e__Struct Anonymous;

            /// <summary>
            /// This is the whole-word view. Writing it replaces Zone and Level together, for
            /// example 0x2000000A reads as Zone 10 and Level 2.
            /// </summary>
            [global::System.Runtime.InteropServices.FieldOffset(0)]
            internal uint Value;

            /// <summary>
            /// These are convenience forwarders, so callers do not need to name the nested struct.
            /// </summary>
            internal uint Zone
            {
                readonly get => this.Anonymous.Zone;
                set => this.Anonymous.Zone = value;
            }

            internal byte Level
            {
                readonly get => this.Anonymous.Level;
                set => this.Anonymous.Level = value;
            }

            /// <summary>
            /// Carries the bit-field accessors for the union's storage.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
            internal struct _Anonymous_e__Struct
            {
                /// <summary>
                /// Bits 0 to 27 hold Zone and bits 28 to 31 hold Level.
                /// </summary>
                internal uint _bitfield;

                /// <summary>
                /// Zone is 28 bits wide, so its range is 0 to 0x0FFFFFFF.
                /// </summary>
                internal uint Zone
                {
                    // Masks to the low 28 bits, which keeps the Level bits out of the result.
                    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                    readonly get => (uint)((this._bitfield >> 0) & 0xFFFFFFF);
                    // The mask 0xFFFFFFFF >> 4 equals 0x0FFFFFFF, and its complement clears the
                    // old Zone while keeping Level. Oversized input is truncated without an error:
                    // 0x12345678 is stored as 0x02345678.
                    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                    set => this._bitfield = (this._bitfield & ~(0xFFFFFFFFu >> (32 - 28) << 0)) | ((value & 0xFFFFFFF) << 0);
                }

                /// <summary>
                /// Level is 4 bits wide, so its range is 0 to 15.
                /// </summary>
                internal byte Level
                {
                    // Shifts the top nibble down, so 0x2000000A yields 2.
                    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                    readonly get => (byte)((this._bitfield >> 28) & 0xF);
                    // Clears bits 28 to 31 and writes only the low nibble of value, so 0x1F is
                    // stored as 15.
                    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                    set => this._bitfield = (this._bitfield & ~(0xFFFFFFFFu >> (32 - 4) << 28)) | ((value & 0xFu) << 28);
                }
            }
        }
    }
}
