namespace Windows.Win32.Networking.WinSock;

/// <summary>
/// Contains information about offload capabilities of network interface.
/// The offload capabilities of a network interface specify the types of
/// checksum operations like IP ,UDP and TCP that the NIC can perform
/// or Option operations like LargeSend that the NIC can perform.
/// The NIC is then requested to do the specified operations by the higher layer protocols.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal struct NL_INTERFACE_OFFLOAD_ROD
{
    /// <summary>
    /// All eight flags share this byte, one per bit, from bit 0 (NlChecksumSupported) to bit 7
    /// (TlGiantSendOffloadSupported). The struct is therefore one byte wide, and any added field
    /// would change its size.
    /// </summary>
    internal byte _bitfield;

    /// <summary>
    /// Gets or sets a value that indicates whether the NIC can support IP, UDP and TCP checksum offload.
    /// </summary>
    internal bool NlChecksumSupported
    {
        // Tests bit 0 only; the other seven bits do not affect the result.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        readonly get => (_bitfield & 1) != 0;

        // Sets or clears bit 0 and keeps the other bits. For example, 0x06 becomes 0x07 when set
        // to true and returns to 0x06 when set to false.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => _bitfield = value ? (byte)(_bitfield | 1) : (byte)(_bitfield & ~1);
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the NIC can support IP options offload.
    /// </summary>
    internal bool NlOptionsSupported
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        readonly get => (_bitfield & 2) != 0;

        // Same pattern with mask 2: 0x05 becomes 0x07 on true. ~2 is a negative int, and the byte
        // cast drops its upper bits, so only bit 1 is cleared.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => _bitfield = value ? (byte)(_bitfield | 2) : (byte)(_bitfield & ~2);
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the NIC can support UDP checksum offload.
    /// </summary>
    internal bool TlDatagramChecksumSupported
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        readonly get => (_bitfield & 4) != 0;

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => _bitfield = value ? (byte)(_bitfield | 4) : (byte)(_bitfield & ~4);
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the NIC can support TCP datastream checksum offload.
    /// </summary>
    internal bool TlStreamChecksumSupported
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        readonly get => (_bitfield & 8) != 0;

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => _bitfield = value ? (byte)(_bitfield | 8) : (byte)(_bitfield & ~8);
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the NIC can support TCP datastream options offload.
    /// </summary>
    internal bool TlStreamOptionsSupported
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        readonly get => (_bitfield & 16) != 0;

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => _bitfield = value ? (byte)(_bitfield | 16) : (byte)(_bitfield & ~16);
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the NIC can support fast-path packets.
    /// </summary>
    internal bool FastPathCompatible
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        readonly get => (_bitfield & 32) != 0;

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => _bitfield = value ? (byte)(_bitfield | 32) : (byte)(_bitfield & ~32);
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the NIC can support TCP large-send offload.
    /// </summary>
    internal bool TlLargeSendOffloadSupported
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        readonly get => (_bitfield & 64) != 0;

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => _bitfield = value ? (byte)(_bitfield | 64) : (byte)(_bitfield & ~64);
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the NIC can support TCP giant-send offload.
    /// </summary>
    internal bool TlGiantSendOffloadSupported
    {
        // Mask 128 is 0x80, the top bit of the byte.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        readonly get => (_bitfield & 128) != 0;

        // Clearing keeps bits 0 to 6. Setting to true on 0x01 gives 0x81.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => _bitfield = value ? (byte)(_bitfield | 128) : (byte)(_bitfield & ~128);
    }
}
