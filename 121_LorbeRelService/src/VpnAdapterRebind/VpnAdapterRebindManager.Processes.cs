using System.IO;
using System.Linq;
using BrareVan.Liberation.OS.Processing;

namespace LorbeRel.Service.VpnAdapterRebind
{
    public partial class VpnAdapterRebindManager
    {
        /// <summary>
        /// The VPN host executables that are installed; only they may use the VPN adapter.
        /// </summary>
        private AppInfo[] GetVpnHostProcesses() =>
            _whitelistedAppsProvider.GetVpnHostProcess()
                .Where(_fileIO.Exists)
                .Select(path => new AppInfo(path, Path.GetFileName(path), string.Empty, AppType.Native))
                .ToArray();
    }
}
