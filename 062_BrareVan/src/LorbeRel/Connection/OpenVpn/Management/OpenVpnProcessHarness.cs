namespace BrareVan.LorbeRel.Connection.OpenVpn.Management;

using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;

using BrareVan.LorbeRel.Connection.OpenVpn.Management.Interfaces;

/// <summary>
/// Runs the configured OpenVPN executable with its management interface on the loopback port.
/// </summary>
public class OpenVpnProcessHarness : IOpenVpnProcessHarness
{
    private Process? _process;

    public Task Start(OpenVpnOptions options, string configPath, int managementPort)
    {
        var startInfo = new ProcessStartInfo(options.ExecutablePath) { UseShellExecute = false, CreateNoWindow = true };
        foreach (var argument in new[] { "--config", configPath, "--management", options.ManagementHost, managementPort.ToString(CultureInfo.InvariantCulture), "--management-hold", "--management-query-passwords" })
        {
            startInfo.ArgumentList.Add(argument);
        }

        _process = Process.Start(startInfo);
        return Task.CompletedTask;
    }

    public void Stop()
    {
        if (_process is { HasExited: false })
        {
            _process.Kill();
        }

        _process?.Dispose();
        _process = null;
    }
}
