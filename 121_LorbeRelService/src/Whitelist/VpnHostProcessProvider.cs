/*
 * Each call returns a new two-element array: the OpenVPN and LorbeRel service executable paths
 * from AppConfig.
 */
using Vanara.PInvoke;
using LorbeRel.Service.Contracts.IPC;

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
