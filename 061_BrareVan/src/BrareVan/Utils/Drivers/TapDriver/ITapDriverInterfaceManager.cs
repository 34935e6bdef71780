/*
 * Contract for creating, deleting and listing TAP adapters through the tool at a path.
 */
using System.Collections.Generic;

namespace BrareVan.Utils.Drivers.TapDriver;

public interface ITapDriverInterfaceManager
{
    TapCtlRunResult CreateTapInterface(string path);

    TapCtlRunResult DeleteInterface(string path, string name);

    Dictionary<string, string> GetTapInterfacesList(string path);
}
