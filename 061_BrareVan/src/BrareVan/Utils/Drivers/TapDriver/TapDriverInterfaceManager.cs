/*
 * Forwards TAP adapter operations to the injected ITapCtlUtility with a fixed hardware-id
 * argument. Unlike the offload manager, it creates interfaces without passing a name.
 */
using System.Collections.Generic;

namespace BrareVan.Utils.Drivers.TapDriver;

public class TapDriverInterfaceManager : ITapDriverInterfaceManager
{
    /// <summary>
    /// Inserted verbatim into the create and list command lines.
    /// </summary>
    private const string TapHardwareIdArg = "--hwid taplorberel";
    private readonly ITapCtlUtility _tapCtlUtility;

    public TapDriverInterfaceManager(ITapCtlUtility tapCtlUtility)
    {
        _tapCtlUtility = tapCtlUtility;
    }

    public TapCtlRunResult CreateTapInterface(string path)
    {
        return _tapCtlUtility.CreateInterface(path, TapHardwareIdArg);
    }

    public TapCtlRunResult DeleteInterface(string path, string name)
    {
        return _tapCtlUtility.DeleteInterface(path, name);
    }

    public Dictionary<string, string> GetTapInterfacesList(string path)
    {
        return _tapCtlUtility.GetInterfacesList(path, TapHardwareIdArg);
    }
}
