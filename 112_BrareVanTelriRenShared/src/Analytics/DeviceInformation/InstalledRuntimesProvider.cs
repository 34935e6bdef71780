using System.Runtime.InteropServices;

namespace BrareVan.TelriRen.Shared.Analytics.DeviceInformation;

public interface IInstalledRuntimesProvider
{
    string GetDotNetVersion();
}

public class InstalledRuntimesProvider : IInstalledRuntimesProvider
{
    public string GetDotNetVersion() => RuntimeInformation.FrameworkDescription;
}
