/*
 * Contract to start an OpenVPN process with management endpoint, password, config and DNS hosts,
 * then stop or await its exit.
 */
using System.Diagnostics;
using System.Net;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;

internal interface IOpenVpnProcessHarness
{
    Task StartNewProcess(IPEndPoint managementEndpoint, string managementPassword, string configPath, string[] dnsHosts);

    void ShutdownCurrentProcess();

    void WaitForCurrentProcessToExit();

    bool WaitForProcessToExit(Process process);
}
