using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using BrareVan.LorbeRel.WifiSec.WlanAPI.Enum;

namespace BrareVan.LorbeRel.WifiSec.WlanAPI;

/// <summary>Native Wi-Fi (wlanapi.dll) calls and the reading of the memory they return.</summary>
public static class WlanPInvoke
{
    public const uint WLAN_CLIENT_VERSION_XP_SP2 = 1;

    [DllImport("wlanapi.dll")]
    public static extern uint WlanOpenHandle(uint dwClientVersion, IntPtr pReserved, out uint pdwNegotiatedVersion, out IntPtr phClientHandle);

    [DllImport("wlanapi.dll")]
    public static extern uint WlanCloseHandle(IntPtr hClientHandle, IntPtr pReserved);

    [DllImport("wlanapi.dll")]
    public static extern uint WlanEnumInterfaces(IntPtr hClientHandle, IntPtr pReserved, out IntPtr ppInterfaceList);

    [DllImport("wlanapi.dll")]
    public static extern uint WlanGetAvailableNetworkList(IntPtr hClientHandle, [MarshalAs(UnmanagedType.LPStruct)] Guid interfaceGuid,
        WlanGetAvailableNetworkFlags dwFlags, IntPtr pReserved, out IntPtr ppAvailableNetworkList);

    [DllImport("wlanapi.dll")]
    public static extern uint WlanQueryInterface(IntPtr hClientHandle, [MarshalAs(UnmanagedType.LPStruct)] Guid interfaceGuid,
        WLAN_INTF_OPCODE opCode, IntPtr pReserved, out uint pdwDataSize, out IntPtr ppData, out WLAN_OPCODE_VALUE_TYPE pWlanOpcodeValueType);

    [DllImport("wlanapi.dll")]
    public static extern void WlanFreeMemory(IntPtr pMemory);

    public static void ThrowIfError(uint result)
    {
        if (result != 0)
            throw new Win32Exception((int)result);
    }

    /// <summary>Reads a WLAN_*_LIST: item count, current index, then the items.</summary>
    public static List<T> GetListFromWlanMemory<T>(IntPtr listMemory) where T : struct
    {
        var count = Marshal.ReadInt32(listMemory);
        var size = Marshal.SizeOf<T>();
        var items = new List<T>(count);
        for (int i = 0; i < count; i++)
            items.Add(Marshal.PtrToStructure<T>(listMemory + 2 * sizeof(uint) + i * size));
        return items;
    }

    public static string SSIDToString(DOT11_SSID ssid)
        => ssid.ucSSID == null ? string.Empty : Encoding.UTF8.GetString(ssid.ucSSID, 0, (int)Math.Min(ssid.uSSIDLength, (uint)ssid.ucSSID.Length));
}

public interface IWlanPInvokeWrapper
{
    uint WlanQueryInterface(IntPtr clientHandle, Guid interfaceGuid, WLAN_INTF_OPCODE opCode, IntPtr reserved,
        out uint dataSize, out IntPtr data, out WLAN_OPCODE_VALUE_TYPE opcodeValueType);
}

public class WlanPInvokeWrapper : IWlanPInvokeWrapper
{
    public uint WlanQueryInterface(IntPtr clientHandle, Guid interfaceGuid, WLAN_INTF_OPCODE opCode, IntPtr reserved,
        out uint dataSize, out IntPtr data, out WLAN_OPCODE_VALUE_TYPE opcodeValueType)
        => WlanPInvoke.WlanQueryInterface(clientHandle, interfaceGuid, opCode, reserved, out dataSize, out data, out opcodeValueType);
}
