/*
 * Contract for creating, deleting and listing offload-driver interfaces through a tool at a
 * caller-given path.
 */
using System.Collections.Generic;
using BrareVan.Utils.Drivers.TapDriver;

namespace BrareVan.Utils.Drivers.DcoDriver;

public interface IDcoDriverInterfaceManager
{
    TapCtlRunResult CreateDcoInterface(string path);

    TapCtlRunResult DeleteInterface(string path, string name);

    Dictionary<string, string> GetDcoInterfacesList(string path);

    string AdapterName { get; }
}
