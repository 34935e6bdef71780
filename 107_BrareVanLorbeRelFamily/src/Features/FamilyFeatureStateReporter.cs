/*
 * Reports whether one family feature is on or off, with subclasses supplying the state through
 * IsOn. ReportChange sends a state only when it is known and differs from the last one sent. An
 * availability change clears that memory and re-reports. Before logout the feature is reported off
 * and pending reports are flushed, and further changes are ignored until the next availability
 * change. All of this state is guarded by one lock.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Family.Availability;
using BrareVan.LorbeRel.Family.Events;
using BrareVan.LorbeRel.Security.Contracts.Startup;

namespace BrareVan.LorbeRel.Family.Features;

internal abstract class FamilyFeatureStateReporter :
    IEventHandler<FamilyAvailabilityChanged>,
    IBeforeLogout
{
    private readonly object _reportGate = new object();
    private readonly FamilyFeature _feature;
    private readonly IFamilyEventReporter _reporter;
    /// <summary>
    /// Null means nothing has been sent since the last reset, so the next known state is always
    /// sent.
    /// </summary>
    private bool? _lastReported;
    private bool _loggingOut;

    protected FamilyFeatureStateReporter(FamilyFeature feature, IFamilyEventReporter reporter)
    {
        _feature = feature;
        _reporter = reporter;
    }

    public Task Handle(FamilyAvailabilityChanged notification, CancellationToken cancellationToken)
    {
        lock (_reportGate)
        {
            // Resetting both fields makes the ReportChange below send the current state even if it
            // equals the previous value. The call re-enters the lock, which Monitor allows on the
            // same thread.
            _loggingOut = false;
            _lastReported = null;

            ReportChange();
        }

        return Task.CompletedTask;
    }

    public Task OnBeforeLogout(CancellationToken cancellationToken)
    {
        lock (_reportGate)
        {
            _loggingOut = true;

            // Off is sent whatever _lastReported holds, and _lastReported is left unchanged.
            _reporter.ReportState(_feature, false);
        }

        // The flush runs outside the lock, so state changes are not blocked while it waits.
        return _reporter.SendPending(cancellationToken);
    }

    protected void ReportChange()
    {
        lock (_reportGate)
        {
            if (_loggingOut)
            {
                return;
            }

            // An unknown (null) state sends nothing and keeps the last reported value.
            if (IsOn() is not { } isOn || isOn == _lastReported)
            {
                return;
            }

            _lastReported = isOn;

            _reporter.ReportState(_feature, isOn);
        }
    }

    protected abstract bool? IsOn();
}
