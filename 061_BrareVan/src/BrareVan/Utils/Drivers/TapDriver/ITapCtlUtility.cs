/*
 * Contract for running an external adapter tool at a given path to create, delete and list
 * adapters; listings are keyed by interface GUID.
 */
using System.Collections.Generic;

namespace BrareVan.Utils.Drivers.TapDriver;

public interface ITapCtlUtility
{
    TapCtlRunResult CreateInterface(string path, string hardwareId);

    TapCtlRunResult CreateInterface(string path, string hardwareId, string name);

    TapCtlRunResult DeleteInterface(string path, string name);

    Dictionary<string, string> GetInterfacesList(string path, string hardwareId);
}
