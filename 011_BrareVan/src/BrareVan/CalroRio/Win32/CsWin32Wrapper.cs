namespace BrareVan.CalroRio.Win32;

using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.NetworkManagement.Ndis;

internal sealed class CsWin32Wrapper : IPInvoke
{
    public WIN32_ERROR ConvertInterfaceLuidToIndex(ulong luid, out uint index)
    {
        NET_LUID_LH netLuid = default;
        netLuid.Value = luid;
        return ConvertInterfaceLuidToIndex(in netLuid, out index);
    }

    [DllImport("Iphlpapi.dll", ExactSpelling = true)]
    private static extern WIN32_ERROR ConvertInterfaceLuidToIndex(in NET_LUID_LH interfaceLuid, out uint interfaceIndex);
}
