using System.Runtime.InteropServices;

namespace BrareVan.LorbeRel.NetworkConfiguration.RouteTable;

/// <summary>
/// iphlpapi GetIpForwardTable and the reading of its MIB_IPFORWARDTABLE buffer.
/// </summary>
internal static class NativeMethods
{
    [DllImport("iphlpapi.dll", SetLastError = true)]
    internal static extern int GetIpForwardTable(IntPtr pIpForwardTable, ref int pdwSize, bool bOrder);

    internal static IpForwardTable ReadIPForwardTable(IntPtr tablePtr)
    {
        var table = new IpForwardTable { Table = new MibIpForwardRow[Marshal.ReadInt32(tablePtr)] };
        var rowSize = Marshal.SizeOf<MibIpForwardRow>();
        for (int i = 0; i < table.Table.Length; i++)
        {
            table.Table[i] = Marshal.PtrToStructure<MibIpForwardRow>(tablePtr + sizeof(int) + i * rowSize);
        }
        return table;
    }
}

internal struct IpForwardTable
{
    public MibIpForwardRow[] Table;
}

[StructLayout(LayoutKind.Sequential)]
internal struct MibIpForwardRow
{
    public uint dwForwardDest;
    public uint dwForwardMask;
    public uint dwForwardPolicy;
    public uint dwForwardNextHop;
    public uint dwForwardIfIndex;
    public uint dwForwardType;
    public uint dwForwardProto;
    public uint dwForwardAge;
    public uint dwForwardNextHopAS;
    public uint dwForwardMetric1;
    public uint dwForwardMetric2;
    public uint dwForwardMetric3;
    public uint dwForwardMetric4;
    public uint dwForwardMetric5;
}
