// Stand-in for the MelranexDivertSharp binding of the WinDivert-style packet driver (WinDivert.dll and
// its .sys driver are not served). Opening a handle fails as with missing driver files (error 2) and
// receiving returns nothing; the packet helpers parse and checksum the IPv4/TCP/UDP headers in the buffer.
// The callers name the binding both as the namespace MelranexDivertSharp.MelranexDivert and, after
// "using MelranexDivertSharp;", as MelranexDivert.X: the alias serves the second form.
global using MelranexDivert = MelranexDivertSharp.MelranexDivert;
using System.Buffers.Binary;
using System.Net;
using System.Runtime.InteropServices;

namespace MelranexDivertSharp.MelranexDivert;

public enum WinDivertLayer { Network = 0, Forward = 1 }

public enum WinDivertParam { QueueLength = 0, QueueTime = 1, QueueSize = 2 }

public enum WinDivertShutdown { Recv = 1, Send = 2, Both = 3 }

public struct DataNetwork
{
    public uint IfIdx;
    public uint SubIfIdx;
}

public struct WinDivertAddress
{
    public bool Outbound;
    public bool Impostor;
    public DataNetwork Network;
}

public sealed unsafe class WinDivertBuffer : IDisposable
{
    public const int Size = 0xFFFF;

    public byte* BufferPointer { get; private set; } = (byte*)NativeMemory.AllocZeroed(Size);

    public void Dispose()
    {
        NativeMemory.Free(BufferPointer);
        BufferPointer = null;
    }
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct IPv4Header
{
    public byte VersionAndLength;
    public byte TOS;
    public ushort Length;
    public ushort Id;
    public ushort FragOff0;
    public byte TTL;
    public byte Protocol;
    public ushort Checksum;
    private uint _srcAddr;
    private uint _dstAddr;

    public IPAddress SrcAddr { get => new(_srcAddr); set => _srcAddr = (uint)value.Address; }

    public IPAddress DstAddr { get => new(_dstAddr); set => _dstAddr = (uint)value.Address; }
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TcpHeader
{
    public ushort SrcPort;
    public ushort DstPort;
    public uint SeqNum;
    public uint AckNum;
    public ushort Flags;
    public ushort Window;
    public ushort Checksum;
    public ushort UrgPtr;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct UdpHeader
{
    public ushort SrcPort;
    public ushort DstPort;
    public ushort Length;
    public ushort Checksum;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct IcmpV4Header
{
    public byte Type;
    public byte Code;
    public ushort Checksum;
}

public unsafe struct WinDivertParseResult
{
    public IPv4Header* IPv4Header;
    public TcpHeader* TcpHeader;
    public UdpHeader* UdpHeader;
    public IcmpV4Header* IcmpV4Header;
}

public static unsafe class WinDivert
{
    public static IntPtr WinDivertOpen(string filter, WinDivertLayer layer, short priority, ulong flags)
    {
        Marshal.SetLastPInvokeError(2);
        return new IntPtr(-1);
    }

    public static bool WinDivertSetParam(IntPtr handle, WinDivertParam param, ulong value) => false;

    public static bool WinDivertRecv(IntPtr handle, WinDivertBuffer packet, out WinDivertAddress address, out uint readLen)
    {
        address = default;
        readLen = 0;
        return false;
    }

    public static bool WinDivertSend(IntPtr handle, WinDivertBuffer packet, uint packetLen, ref WinDivertAddress address, ref uint writeLen) => false;

    public static bool Shutdown(IntPtr handle, WinDivertShutdown how) => false;

    public static bool WinDivertClose(IntPtr handle) => false;

    public static WinDivertParseResult WinDivertHelperParsePacket(WinDivertBuffer packet, uint packetLen)
    {
        var result = new WinDivertParseResult();
        var p = packet.BufferPointer;
        if (packetLen < 20 || p[0] >> 4 != 4) return result;
        result.IPv4Header = (IPv4Header*)p;
        var payload = p + (p[0] & 0xF) * 4;
        switch (result.IPv4Header->Protocol)
        {
            case 1: result.IcmpV4Header = (IcmpV4Header*)payload; break;
            case 6: result.TcpHeader = (TcpHeader*)payload; break;
            case 17: result.UdpHeader = (UdpHeader*)payload; break;
        }
        return result;
    }

    /// <summary>Recomputes the IPv4 header checksum and the TCP/UDP checksum over the pseudo-header.</summary>
    public static bool WinDivertHelperCalcChecksums(WinDivertBuffer packet, uint packetLen, ref WinDivertAddress address, ulong flags)
    {
        var parse = WinDivertHelperParsePacket(packet, packetLen);
        if (parse.IPv4Header == null) return false;
        var ip = parse.IPv4Header;
        var headerLength = (ip->VersionAndLength & 0xF) * 4;
        ip->Checksum = 0;
        ip->Checksum = Fold(Sum((byte*)ip, headerLength, 0));
        var segment = (byte*)ip + headerLength;
        var segmentLength = (int)packetLen - headerLength;
        ushort* checksum = parse.TcpHeader != null ? &parse.TcpHeader->Checksum : parse.UdpHeader != null ? &parse.UdpHeader->Checksum : null;
        if (checksum == null) return true;
        *checksum = 0;
        var pseudo = Sum((byte*)ip + 12, 8, (uint)(ip->Protocol + segmentLength));
        *checksum = Fold(Sum(segment, segmentLength, pseudo));
        return true;
    }

    private static uint Sum(byte* data, int length, uint sum)
    {
        for (int i = 0; i + 1 < length; i += 2) sum += BinaryPrimitives.ReadUInt16BigEndian(new ReadOnlySpan<byte>(data + i, 2));
        if ((length & 1) == 1) sum += (uint)data[length - 1] << 8;
        return sum;
    }

    private static ushort Fold(uint sum)
    {
        while (sum >> 16 != 0) sum = (sum & 0xFFFF) + (sum >> 16);
        return BinaryPrimitives.ReverseEndianness((ushort)~sum);
    }
}
