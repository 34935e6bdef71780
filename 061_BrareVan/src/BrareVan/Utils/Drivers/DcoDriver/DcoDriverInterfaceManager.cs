/*
 * Adapts the shared tap-control utility to offload adapters. Each call forwards to the injected
 * ITapCtlUtility, adding a fixed hardware-id argument for create and list, and passing AdapterName
 * so that created interfaces get that name.
 */
using System.Collections.Generic;
using BrareVan.Utils.Drivers.TapDriver;

namespace BrareVan.Utils.Drivers.DcoDriver;

public class DcoDriverInterfaceManager : IDcoDriverInterfaceManager
{
    /// <summary>
    /// Inserted verbatim into the tool's create and list command lines, after any name option.
    /// </summary>
    private const string DcoHardwareIdArg = "--hwid ovpn-dco";
    private readonly ITapCtlUtility _tapCtlUtility;

    /// <summary>
    /// Name of DCO TAP adapter.
    /// </summary>
    public string AdapterName => "OpenVPN Data Channel Offload for LorbeRel";

    public DcoDriverInterfaceManager(ITapCtlUtility tapCtlUtility)
    {
        _tapCtlUtility = tapCtlUtility;
    }

    public TapCtlRunResult CreateDcoInterface(string path)
    {
        return _tapCtlUtility.CreateInterface(path, DcoHardwareIdArg, AdapterName);
    }

    public TapCtlRunResult DeleteInterface(string path, string name)
    {
        return _tapCtlUtility.DeleteInterface(path, name);
    }

    public Dictionary<string, string> GetDcoInterfacesList(string path)
    {
        return _tapCtlUtility.GetInterfacesList(path, DcoHardwareIdArg);
    }
}
