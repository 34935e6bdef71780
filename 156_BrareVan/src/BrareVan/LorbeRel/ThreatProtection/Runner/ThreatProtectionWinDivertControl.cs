/*
 * Decides what to do about an installed WinDivert based on what the locator reports, and removes
 * it only when it is classed as Melranex. Detection, the installed-service lookup and the install
 * directory all come straight from ILorbeRelWinDivertLocator. Removal goes through the
 * instance-safe interactor and is then checked by querying the installed service again. A
 * WinDivert classed as Unknown is reported to crash reporting and logged instead of removed.
 */
using Microsoft.Extensions.Logging;
using BrareVan.CaldeTo.Utils.Interfaces;
using BrareVan.CaldeTo.Utils.Exceptions;
using BrareVan.CaldeTo.Utils.Model;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;
using LorbeRel.Core.Models.WinDivert;
using BrareVan.LorbeRel.ThreatProtection.Runner.WinDivert;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Common.Extensions;

namespace BrareVan.LorbeRel.ThreatProtection.Runner;

public class ThreatProtectionWinDivertControl : IThreatProtectionWinDivertControl
{
    private readonly ILogger _log;
    private readonly ILorbeRelWinDivertLocator _winDivertLocator;
    private readonly IInstanceSafeWinDivertInteractor _instanceSafeWinDivertInteractor;
    private readonly ICrashReporting _crashReporting;

    public ThreatProtectionWinDivertControl(
        ILorbeRelWinDivertLocator winDivertLocator,
        ICrashReporting crashReporting,
        IInstanceSafeWinDivertInteractor instanceSafeWinDivertInteractor,
        ILoggerFactory loggerFactory)
    {
        _winDivertLocator = winDivertLocator;
        _instanceSafeWinDivertInteractor = instanceSafeWinDivertInteractor;
        _crashReporting = crashReporting;
        _log = loggerFactory.CreateLogger("ThreatProtection");
    }
    
    public WinDivertType DetectWinDivert()
    {
        return _winDivertLocator.Detect();
    }

    public ServiceDescriptor GetInstalledWinDivert()
    {
        return _winDivertLocator.GetInstalledWinDivert();
    }

    public string GetInstallDirectory()
    {
        return _winDivertLocator.GetInstallDirectory();
    }

    public async Task RemoveWinDivert()
    {
        // Detection runs fresh on each call, so the decision reflects the service state at this
        // moment.
        var winDivertType = DetectWinDivert();

        // Only Melranex and Unknown have cases; any other value, such as None, falls through and
        // nothing happens.
        switch (winDivertType)
        {
            case WinDivertType.Melranex:
                RemoveMelranexWinDivert();
                break;
            case WinDivertType.Unknown:
                var message = Consts.UnknownWinDivertRemoveMessage;
                // Reporting runs first and its result is passed to SafeIgnore instead of being
                // awaited, so removal never waits on it.
                _crashReporting
                    .SendException(new WinDivertException(message))
                    .SafeIgnore();
                _log.LogWarning(message);
                break;
        }

        // All work above is synchronous, so the returned task has already completed when the
        // caller gets it.
        await Task.CompletedTask;
    }

    private void RemoveMelranexWinDivert()
    {
        _log.LogInformation("Removing Melranex's WinDivert");
        // A failed removal is only logged here, so the check below still runs and reports whether
        // the service remains.
        try
        {
            _instanceSafeWinDivertInteractor.RemoveWinDivert();
        }
        catch (Exception e)
        {
            _log.LogError(e, "WinDivert removal failed");
        }

        var installedWinDivert = GetInstalledWinDivert();
        // An empty descriptor means the locator no longer finds a WinDivert service, which counts
        // as a successful removal.
        if (installedWinDivert.IsEmpty)
        {
            _log.LogInformation("Melranex's WinDivert removed");
        }
        else
        {
            _log.LogError("Melranex's WinDivert was not removed");
        }
    }
}
