/*
 * Starts and ends the OpenVPN process. StartNewProcess validates the inputs, builds the argument
 * list and starts the process with all three standard streams redirected, sending its standard
 * output to an "OpenVpn" logger. When a management password is given, it waits for the prompt on
 * standard error and writes the password to standard input. Shutdown finds running processes by
 * the configured name rather than by the instance started here. It sets the named event passed to
 * OpenVPN with --service, then waits up to twenty seconds per process and kills any that remain.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Configuration;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Extensions;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Implementation;

internal class OpenVpnProcessHarness : IOpenVpnProcessHarness
{
    private readonly OpenVpnProviderConfiguration _configuration;
    private readonly IOpenVpnInputArgsValidator _validator;
    private readonly ILogger _log;
    /// <summary>
    /// A separate logger category, so the child process's own output can be told apart from this
    /// class's messages.
    /// </summary>
    private readonly ILogger _openVpnProcessOutputLog;

    public OpenVpnProcessHarness(
        OpenVpnProviderConfiguration configuration,
        IOpenVpnInputArgsValidator validator,
        ILoggerFactory loggerFactory)
    {
        _configuration = configuration;
        _validator = validator;
        _log = loggerFactory.CreateLogger<OpenVpnProcessHarness>();
        _openVpnProcessOutputLog = loggerFactory.CreateLogger("OpenVpn");
    }

    public async Task StartNewProcess(IPEndPoint managementEndpoint, string? managementPassword, string configPath, string[] dnsHosts)
    {
        // Any non-null password, even an empty one, selects the stdin form of --management.
        var process = CreateOpenVpnProcess(managementEndpoint, configPath, dnsHosts, managementPassword is not null);

        // The process must be started before the password is written, because its redirected
        // streams only exist after Start.
        StartProcess(process);

        if (managementPassword is not null)
        {
            await SetManagementPassword(process, managementPassword).ConfigureAwait(false);
        }
    }

    public void ShutdownCurrentProcess()
    {
        // Matching is by process name, so every running process with that name is included, not
        // only the one started here.
        var runningOpenVpnProcesses = GetCurrentOpenVpnProcesses();
        if (runningOpenVpnProcesses.Count > 0)
        {
            _log.LogInformation("Signalling {processName} process to exit", _configuration.ProcessName);
            SignalProcessToExit(_configuration.OpenVpnServiceName);
            WaitForProcessToExitOrKill(runningOpenVpnProcesses);
        }
    }

    public void WaitForCurrentProcessToExit()
    {
        var runningOpenVpnProcesses = GetCurrentOpenVpnProcesses();
        foreach (var process in runningOpenVpnProcesses)
        {
            WaitForProcessToExit(process);
        }
    }

    public bool WaitForProcessToExit(Process process)
    {
        _log.LogInformation("Waiting for {processName} process to exit", process.ProcessName);
        // Returns false if the process is still running after twenty seconds.
        var result = process.WaitForExit((int)TimeSpan.FromSeconds(20).TotalMilliseconds);
        _log.LogInformation("Done waiting for {processName} process to exit. Success: {success}]", process.ProcessName, result);
        return result;
    }

    private IReadOnlyList<Process> GetCurrentOpenVpnProcesses()
    {
        return Process.GetProcessesByName(_configuration.ProcessName);
    }

    private bool TryKillProcess(Process process)
    {
        _log.LogInformation("Killing {processName} process", process.ProcessName);
        process.Kill();
        // Kill is followed by a 500 ms wait; a process still alive after that is reported back as
        // not killed.
        process.WaitForExit(TimeSpan.FromMilliseconds(500));
        if (!process.HasExited)
        {
            _log.LogWarning("Process did not exit within 500ms after sending the kill signal");
            return false;
        }
        return true;
    }

    private void SignalProcessToExit(string openVpnServiceName)
    {
        try
        {
            // If no event by that name exists, nothing is signalled. Access and IO failures are
            // logged rather than thrown, so shutdown carries on to the wait and kill stage.
            if (!EventWaitHandle.TryOpenExisting(_configuration.OpenVpnServiceName, out var sigterm))
            {
                return; // there is not process to signal with exit.
            }
            sigterm.Set();
            sigterm.Dispose();
        }
        catch (UnauthorizedAccessException ex)
        {
            _log.LogWarning(ex, "Failed to signal event {openVpnServiceName}.", openVpnServiceName);
        }
        catch (IOException ex)
        {
            _log.LogWarning(ex, "Failed to signal event {openVpnServiceName}.", openVpnServiceName);
        }
    }

    private void StartProcess(Process process)
    {
        _log.LogInformation("Starting new {processName} process", _configuration.ProcessName);
        process.Start();
        // Starts asynchronous reading of standard output so the OutputDataReceived handler fires;
        // standard error is left for WaitForPasswordPrompt to read directly.
        process.BeginOutputReadLine();
    }

    private async Task SetManagementPassword(Process openVpnProcess, string pass)
    {
        // The twenty-second limit reaches only the Task.Delay between reads; the token is not
        // passed to the reads themselves.
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(20));
        try
        {
            await WaitForPasswordPrompt(openVpnProcess.StandardError, cts.Token).ConfigureAwait(false);
            // Written with a line terminator.
            await openVpnProcess.StandardInput.WriteLineAsync(pass).ConfigureAwait(false);
            _openVpnProcessOutputLog.LogInformation("Management password successfully set");
        }
        catch (OperationCanceledException)
        {
            _log.LogWarning("Openvpn process failed to request for management password");
            // Rethrown, so StartNewProcess, and with it the host's Start, fails.
            throw;
        }
    }

    private void WaitForProcessToExitOrKill(IReadOnlyList<Process> openVpnProcesses)
    {
        foreach (var process in openVpnProcesses)
        {
            try
            {
                // For each process: stop if it exits in time, otherwise try to kill it, and warn
                // if it still survives.
                if (WaitForProcessToExit(process))
                {
                    continue;
                }
                if (TryKillProcess(process))
                {
                    continue;
                }
                _log.LogWarning("Process {pid} - {name} may be left lingering!", process.Id, process.ProcessName);
            }
            catch (InvalidOperationException ex)
            {
                _log.LogWarning(ex, "Failed to kill process. ");
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                _log.LogWarning(ex, "Failed to kill process. ");
            }
        }
    }

    private Process CreateOpenVpnProcess(
        IPEndPoint managementEndpoint,
        string configPath,
        string[] dnsHosts,
        bool usePasswordProtectedManagement)
    {
        // No shell and no window, with all three streams redirected; EnableRaisingEvents is needed
        // for the Exited handler to run.
        var process = new Process
        {
            StartInfo = { FileName = _configuration.ExecutablePath, UseShellExecute = false, CreateNoWindow = true, RedirectStandardError = true, RedirectStandardOutput = true, RedirectStandardInput = true },
            EnableRaisingEvents = true
        };

        process.OutputDataReceived += (_, e) =>
        {
            if (e.Data != null)
            {
                _openVpnProcessOutputLog.LogInformation(
                    e.Data.HideUsernameIfExists());
            }
        };

        process.Exited += (source, _) =>
        {
            if (source is Process p)
            {
                _log.LogInformation("OpenVPN process exited with exit code {exitCode}", p.ExitCode);
            }
        };

        var processArgs = CreateOpenVpnProcessArgs(
            configPath,
            managementEndpoint,
            _configuration.PluginPath,
            usePasswordProtectedManagement,
            dnsHosts);
        // Arguments are joined with single spaces; the config and plugin paths are wrapped in
        // quotes so paths containing spaces stay one argument.
        process.StartInfo.Arguments = string.Join(" ", processArgs);

        return process;
    }

    private List<string> CreateOpenVpnProcessArgs(
        string configPath,
        IPEndPoint managementHost,
        string pluginPath,
        bool usePasswordProtectedManagement,
        IList<string> dnsHosts)
    {
        // The config is validated before any argument is built, so a missing or rejected file
        // throws before the process is started.
        _validator.ValidateConfig(configPath);

        var args = new List<string>
        {
            $"--config \"{configPath}\"",
            "--mute-replay-warnings",
            "--hand-window 30",
            "--management-hold",
            "--management-query-passwords",
            "--suppress-timestamps",
            usePasswordProtectedManagement ? $"--management {managementHost.Address} {managementHost.Port} stdin" : $"--management {managementHost.Address} {managementHost.Port}",
            "--register-dns",
            "--script-security 1"
        };

        _validator.ValidateDnsHosts(dnsHosts);
        // Adds one DNS option per host, in the order given.
        args.AddRange(dnsHosts.Select(h => $"--dhcp-option DNS {h}"));

        // The plugin option is added only when the file exists; otherwise it is silently left out.
        if (File.Exists(pluginPath))
        {
            args.Add($"--plugin \"{pluginPath}\"");
        }

        // Names the event OpenVPN watches for an exit request; SignalProcessToExit sets the same
        // configured name.
        args.Add($"--service {_configuration.OpenVpnServiceName} 0");

        return args;
    }

    private async Task WaitForPasswordPrompt(StreamReader streamReader, CancellationToken cancellationToken)
    {
        while (true)
        {
            // Each pass reads whatever is pending, logs it, and returns only if that chunk begins
            // with the prompt text; otherwise it waits 50 ms and reads again.
            var message = await ReadStream(streamReader);
            if (!string.IsNullOrEmpty(message))
            {
                _openVpnProcessOutputLog.LogWarning(message);
            }
            if (message.StartsWith("Enter Management Password:", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            await Task.Delay(50, cancellationToken).ConfigureAwait(false);
        }
    }

    private async Task<string> ReadStream(StreamReader streamReader)
    {
        var messageBuilder = new StringBuilder();
        const int bufferSize = 256;
        int bytesRead = bufferSize;
        char[] buffer = new char[bufferSize];

        // Reads 256-character blocks until a read comes back short. For example, 300 pending
        // characters give one read of 256 and one of 44, and the loop stops; at end of stream the
        // result is an empty string.
        while (bytesRead == bufferSize)
        {
            bytesRead = await streamReader.ReadAsync(buffer.AsMemory(0, bufferSize)).ConfigureAwait(false);
            messageBuilder.Append(buffer, 0, bytesRead);
        }

        return messageBuilder.ToString();
    }
}
