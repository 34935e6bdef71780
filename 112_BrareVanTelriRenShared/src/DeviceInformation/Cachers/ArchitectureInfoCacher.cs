using System.Runtime.InteropServices;
using BrareVan.TelriRen.Shared.DeviceInformation.Interfaces.Cachers;

namespace BrareVan.TelriRen.Shared.DeviceInformation.Cachers;

public class ArchitectureInfoCacher : IArchitectureInfoCacher
{
    public Architecture PopulateCache() => RuntimeInformation.OSArchitecture;
}
