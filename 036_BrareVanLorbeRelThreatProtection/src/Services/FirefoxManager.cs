/*
 * Restarts running Firefox when a restart has been requested and either advanced browsing
 * protection or the ad and tracker blocker is running. A RestartFirefox notification sets a
 * pending flag, and both that handler and every property change on the shared feature states run
 * the same check, so a request made while both features are stopped waits until one starts. Under
 * a single-slot semaphore the restart kills each Firefox process, recording each distinct
 * executable path with its signing certificate and checksum. It then relaunches only the paths
 * whose signature still validates and whose checksum is unchanged, and finally clears the recorded
 * data and the pending flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Certificates;
using BrareVan.LorbeRel.Security.Certificates.Contracts;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using ThreatProtection.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal class FirefoxManager : IFirefoxManager, IEventHandler<RestartFirefox>, IDisposable
{
    private const string FirefoxProcessName = "firefox";
    private readonly IFileSigningValidatorAdapter _fileSigningValidator;
    private readonly IFileSigningManager _fileSigningManager;
    private readonly ThreatProtectionFeatureStates _threatProtectionFeatureStates;
    private readonly IDemanderProgressKeeper _demanderProgressKeeper;
    private readonly ILogger _log;
    /// <summary>
    /// Paths, certificates and checksums are captured in Stop and read in Start; all three are
    /// keyed by the same executable path and are cleared together in Cleanup.
    /// </summary>
    private readonly List<string> _firefoxProcesses = new();
    private readonly Dictionary<string, SigningCertificate> _certificates = new();
    private readonly Dictionary<string, string> _checksums = new();
    private readonly SemaphoreSlim _semaphore;
    /// <summary>
    /// Set by the notification handler and cleared only in Cleanup, so a requested restart stays
    /// pending until one actually runs.
    /// </summary>
    private bool _firefoxRestartRequired;

    public FirefoxManager(
        IFileSigningValidatorAdapter fileSigningValidator,
        IFileSigningManager fileSigningManager,
        ThreatProtectionFeatureStates threatProtectionFeatureStates,
        IDemanderProgressKeeper demanderProgressKeeper,
        ILogger<FirefoxManager> logger)
    {
        _fileSigningValidator = fileSigningValidator;
        _fileSigningManager = fileSigningManager;
        _threatProtectionFeatureStates = threatProtectionFeatureStates;
        _demanderProgressKeeper = demanderProgressKeeper;
        // A count of one lets only one restart run at a time.
        _semaphore = new SemaphoreSlim(1, 1);
        _log = logger;
        // An empty property name subscribes to changes of every property on the feature states.
        PropertyChangedEventManager.AddHandler(_threatProtectionFeatureStates, HandleThreatProtectionStateChanged, string.Empty);
    }

    public async Task Handle(RestartFirefox notification, CancellationToken cancellationToken)
    {
        _log.LogDebug("Setting Firefox restart state");
        // The flag is set before the check so that, if neither feature is running yet, the next
        // feature state change performs the restart.
        _firefoxRestartRequired = true;
        await RestartIfWebProtectionRunning().ConfigureAwait(false);
    }

    private async void HandleThreatProtectionStateChanged(object? seder, PropertyChangedEventArgs args)
    {
        await RestartIfWebProtectionRunning();
    }

    private async Task RestartIfWebProtectionRunning()
    {
        if (!_firefoxRestartRequired)
        {
            return;
        }

        if (_threatProtectionFeatureStates.AdvancedBrowsingProtectionState == TpFeatureRunState.Running
            || _threatProtectionFeatureStates.AdAndTrackerBlockerState == TpFeatureRunState.Running)
        {
            await Restart().ConfigureAwait(false);
        }
    }

    private async Task Restart()
    {
        try
        {
            _log.LogDebug("Initializing Firefox restart");
            await _semaphore.WaitAsync();

            // Checked again inside the semaphore: if two callers pass the first check together,
            // the first one's Cleanup clears the flag and the second returns without stopping
            // Firefox again.
            if (!_firefoxRestartRequired)
            {
                return;
            }

            // Stop fills the path list that Start reads, so this order is required.
            Stop();
            Start();

            // Stop and Start catch their own errors, so Cleanup is still reached and clears the
            // pending flag even when some processes failed to stop or start.
            Cleanup();
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to restart Firefox");
        }
        finally
        {
            _semaphore.Release();
        }
    }

    private void Stop()
    {
        try
        {
            _log.LogDebug("Stopping Firefox processes");
            foreach (var process in Process.GetProcessesByName(FirefoxProcessName))
            {
                if (!process.HasExited)
                {
                    KillProcessAndUpdateData(process);
                }
            }
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Exception occurred while accessing Firefox processes in Firefox Stop");
        }
    }

    private void KillProcessAndUpdateData(Process processToKill)
    {
        try
        {
            // Firefox runs several processes from one executable, and only the first process seen
            // for a path records it; six processes from one path give one entry and one relaunch.
            // If reading the module or its signing data throws, the catch logs it and this process
            // is not killed.
            if (processToKill.MainModule != null && !_firefoxProcesses.Contains(processToKill.MainModule.FileName))
            {
                _firefoxProcesses.Add(processToKill.MainModule.FileName);
                UpdateCertificatesAndChecksum(processToKill.MainModule.FileName);
            }

            processToKill.Kill();
        }
        catch (Exception ex)
        {
            _log.LogDebug(ex, "Exception occurred while killing the process in Firefox Stop, continue with other processes");
        }
    }

    private void UpdateCertificatesAndChecksum(string filename)
    {
        var signingCertificate = _fileSigningManager.GetCertificate(filename);
        // A null certificate is stored as is and later makes IsFileSigned return false.
        _certificates.Add(filename, signingCertificate);

        var checksum = _fileSigningManager.GetChecksum(filename);
        _checksums.Add(filename, checksum);
    }

    private void Start()
    {
        try
        {
            _log.LogDebug("Starting Firefox processes");
            foreach (var filename in _firefoxProcesses)
            {
                ValidateAndStartFile(filename);
            }
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Exception occurred while accessing Firefox processes in Firefox Start");
        }
    }

    private void ValidateAndStartFile(string filename)
    {
        if (!IsFileSigned(filename))
        {
            return;
        }

        try
        {
            // Disposing the Process object after launch releases only its handle; the started
            // Firefox keeps running.
            using var process = new Process();
            process.StartInfo.FileName = filename;
            process.StartInfo.WorkingDirectory = Path.GetDirectoryName(filename);
            process.Start();
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Exception occurred while starting Firefox process in FirefoxManager.Restart()");
        }
    }

    private bool IsFileSigned(string filename)
    {
        // The path is relaunched only if a certificate was captured at Stop, the validator accepts
        // the file against it, and the current checksum equals the one saved at Stop.
        if (!_certificates.TryGetValue(filename, out var signingCertificate)
            || signingCertificate == null)
        {
            return false;
        }

        if (!_fileSigningValidator.IsValid(filename, signingCertificate))
        {
            return false;
        }

        if (!_checksums.TryGetValue(filename, out var savedChecksum))
        {
            return false;
        }

        var checksum = _fileSigningManager.GetChecksum(filename);
        return savedChecksum == checksum;
    }

    private void Cleanup()
    {
        _log.LogDebug("Cleaning up Firefox restart");

        _firefoxRestartRequired = false;

        _firefoxProcesses.Clear();
        _certificates.Clear();
        _checksums.Clear();

        _demanderProgressKeeper.ResetFirefox();
    }

    public void Dispose()
    {
        PropertyChangedEventManager.RemoveHandler(_threatProtectionFeatureStates, HandleThreatProtectionStateChanged, string.Empty);
    }
}
