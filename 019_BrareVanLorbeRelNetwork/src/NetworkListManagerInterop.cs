// Hand-written in place of Vanara.PInvoke.NetListMgr / OleAut32 (not served): only the Network List
// Manager COM interfaces and enums the adapter service uses, in vtable order up to the last member used.
using System.Collections;
using System.Runtime.InteropServices;

namespace Vanara.PInvoke;

public static class NetListMgr
{
    public enum NLM_ENUM_NETWORK { NLM_ENUM_NETWORK_CONNECTED = 1, NLM_ENUM_NETWORK_DISCONNECTED = 2, NLM_ENUM_NETWORK_ALL = 3 }

    public enum NLM_NETWORK_CLASS : uint { NLM_NETWORK_IDENTIFYING = 1, NLM_NETWORK_IDENTIFIED = 2, NLM_NETWORK_UNIDENTIFIED = 3 }

    [ComImport, Guid("DCB00C01-570F-4A9B-8D69-199FDBA5723B")]
    public class NetworkListManager { }

    [ComImport, Guid("DCB00000-570F-4A9B-8D69-199FDBA5723B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetworkListManager
    {
        IEnumNetworks GetNetworks(NLM_ENUM_NETWORK Flags);
    }

    [ComImport, Guid("DCB00003-570F-4A9B-8D69-199FDBA5723B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEnumNetworks : IEnumerable
    {
        [DispId(-4)]
        new IEnumerator GetEnumerator();
    }

    [ComImport, Guid("DCB00002-570F-4A9B-8D69-199FDBA5723B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetwork
    {
        [return: MarshalAs(UnmanagedType.BStr)] string GetName();
        void SetName([MarshalAs(UnmanagedType.BStr)] string szNetworkNewName);
        [return: MarshalAs(UnmanagedType.BStr)] string GetDescription();
        void SetDescription([MarshalAs(UnmanagedType.BStr)] string szDescription);
        Guid GetNetworkId();
        int GetDomainType();
        IEnumNetworkConnections GetNetworkConnections();
    }

    [ComImport, Guid("DCB00006-570F-4A9B-8D69-199FDBA5723B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEnumNetworkConnections : IEnumerable
    {
        [DispId(-4)]
        new IEnumerator GetEnumerator();
    }

    [ComImport, Guid("DCB00005-570F-4A9B-8D69-199FDBA5723B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetworkConnection
    {
        INetwork GetNetwork();
        [return: MarshalAs(UnmanagedType.VariantBool)] bool IsConnectedToInternet();
        [return: MarshalAs(UnmanagedType.VariantBool)] bool IsConnected();
        int GetConnectivity();
        Guid GetConnectionId();
        Guid GetAdapterId();
    }
}

public static class OleAut32
{
    [ComImport, Guid("55272A00-42CB-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPropertyBag
    {
        void Read([MarshalAs(UnmanagedType.LPWStr)] string pszPropName, [MarshalAs(UnmanagedType.Struct)] ref object pVar, [MarshalAs(UnmanagedType.IUnknown)] object? pErrorLog);
        void Write([MarshalAs(UnmanagedType.LPWStr)] string pszPropName, [MarshalAs(UnmanagedType.Struct)] ref object pVar);
    }
}
