/*
 * Decides whether Firefox must be closed before Threat Protection can start, and publishes
 * RestartFirefox when the user agrees. QueryDemandApplies first checks the shared progress keeper;
 * unless the Firefox step is already Accepted, it reports a demand when a firefox process is
 * running and the stored certificate from the named issuer is not valid, and caches that answer in
 * _demandShown. AgreeWithDemand acts only on that cached flag, so it must be called after
 * QueryDemandApplies. A change to the ad-and-tracker blocker state or the advanced browsing
 * protection state resets the Firefox progress, so the next query checks again.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Certificates;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;

internal class FirefoxClosedDemander
    : IThreatProtectionFirefoxDemander, IThreatProtectionStartDemander, IDisposable
{
    /// <summary>
    /// The resolver sorts demanders by ascending Priority, so any demander with a lower value is
    /// queried before this one.
    /// </summary>
    public int Priority => 2;

    private const string FirefoxProcessName = "firefox";
    private const string ThreatProtectionCertificateIssuer = "LorbeRel S.A. -ThreatProtection";

    private readonly IEventFacade _eventFacade;
    private readonly IProcessInformationService _processInformationService;
    private readonly ICertificateValidator _certificateValidator;
    private readonly IDemanderProgressKeeper _demanderProgressKeeper;
    private readonly ILogger _logger;
    private readonly ThreatProtectionFeatureStates _threatProtectionFeatureStates;

    /// <summary>
    /// Set by QueryDemandApplies and cleared by AgreeWithDemand, so one positive query allows at
    /// most one publish.
    /// </summary>
    private bool _demandShown;

    public FirefoxClosedDemander(
        IEventFacade eventFacade,
        IProcessInformationService processInformationService,
        ICertificateValidator certificateValidator,
        IDemanderProgressKeeper demanderProgressKeeper,
        ILogger<FirefoxClosedDemander> logger,
        ThreatProtectionFeatureStates threatProtectionFeatureStates)
    {
        _eventFacade = eventFacade;
        _processInformationService = processInformationService;
        _certificateValidator = certificateValidator;
        _demanderProgressKeeper = demanderProgressKeeper;
        _logger = logger;
        _threatProtectionFeatureStates = threatProtectionFeatureStates;

        // These are weak-event subscriptions, so the feature-state object does not keep this
        // demander alive; Dispose removes both.
        PropertyChangedEventManager.AddHandler(
            source: threatProtectionFeatureStates,
            handler: HandleStateChange,
            propertyName: nameof(ThreatProtectionFeatureStates.AdAndTrackerBlockerState));
        PropertyChangedEventManager.AddHandler(
            source: threatProtectionFeatureStates,
            handler: HandleStateChange,
            propertyName: nameof(ThreatProtectionFeatureStates.AdvancedBrowsingProtectionState));
    }

    public DemandType QueryDemandApplies()
    {
        _demandShown = ShouldFirefoxBeClosed();

        return !_demandShown ? DemandType.None : DemandType.CloseFirefox;
    }

    public async Task<DemandType> AgreeWithDemand()
    {
        _logger.LogDebug("Agreeing with Firefox restart demand");

        // Without an earlier positive query there is nothing to agree to, so no event is sent.
        if (!_demandShown)
        {
            return DemandType.None;
        }

        // Recording Accepted makes later queries report no demand until a watched state change
        // resets the progress.
        _demandShown = false;
        _demanderProgressKeeper.AcceptFirefox();

        _logger.LogDebug("Publishing Firefox restart demand");
        await _eventFacade.PublishAsync(new RestartFirefox());

        return DemandType.None;
    }

    /// <summary>
    /// A change to either watched feature state clears the progress, so the next query checks
    /// Firefox and the certificate again.
    /// </summary>
    private void HandleStateChange(object? sender, PropertyChangedEventArgs args)
    {
        _demanderProgressKeeper.ResetFirefox();
    }

    private bool ShouldFirefoxBeClosed()
    {
        return _demanderProgressKeeper.FirefoxStateChangeProgress != StateProgress.Accepted &&
            FirefoxForUserShouldBeClosed();
    }

    private bool FirefoxForUserShouldBeClosed()
    {
        try
        {
            var firefoxIsRunning = _processInformationService.IsProcessRunning(FirefoxProcessName);
            var certIsValid = _certificateValidator.StoredCertIsValid(ThreatProtectionCertificateIssuer);

            _logger.LogInformation(
                "Checking Firefox: Running {FirefoxIsRunning}, CertValid: {CertIsValid}, ShowDemander {ShowDemander}",
                firefoxIsRunning,
                certIsValid,
                firefoxIsRunning && !certIsValid);

            // Example: Firefox running with an invalid certificate gives true; Firefox not
            // running, or a valid certificate, gives false.
            return firefoxIsRunning && !certIsValid;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Exception while running Firefox, cert and demander check");
            // The exception is logged and rethrown, so the query fails instead of reading as no
            // demand; the resolver then reports it and returns false.
            throw;
        }
    }

    public void Dispose()
    {
        PropertyChangedEventManager.RemoveHandler(
            source: _threatProtectionFeatureStates,
            handler: HandleStateChange,
            propertyName: nameof(ThreatProtectionFeatureStates.AdAndTrackerBlockerState));
        PropertyChangedEventManager.RemoveHandler(
            source: _threatProtectionFeatureStates,
            handler: HandleStateChange,
            propertyName: nameof(ThreatProtectionFeatureStates.AdvancedBrowsingProtectionState));
    }
}
