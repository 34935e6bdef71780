using Vanara.PInvoke;
using LorbeRel.Configuration;

namespace LorbeRel.Service.Whitelist
{
    public class VpnHostProcessProvider : IVpnHostProcessProvider
    {
        public string[] GetVpnHostProcess()
        {
            return [AppConfig.OpenVpnExecutablePath, AppConfig.LorbeRelServiceExecutablePath];
        }
    }
}
