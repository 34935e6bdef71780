/*
 * Collects per-day file protection counts for the logged-in user in a store and sends them as
 * family events when ReportCounts runs. Malware removals, threats found by system scans and
 * vulnerable apps are added to the store. Kept malware is reported at once. Counting is accepted
 * while membership allows events, or while membership is still unknown for an enabled feature.
 * Once membership is known and forbids events, stored counts are cleared. One async lock
 * serialises adding, reporting and clearing.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Family.Availability;
using BrareVan.LorbeRel.Family.Events;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;

namespace BrareVan.LorbeRel.Family.FileProtection;

internal sealed class FamilyFileProtectionReporter : IFamilyTotalsSource,
    IEventHandler<FamilyAvailabilityChanged>,
    IEventHandler<MalwareRemoved>,
    IEventHandler<MalwareKept>,
    IEventHandler<SystemScanFinished>,
    IEventHandler<VulnerableAppsDetected>
{
    /// <summary>
    /// Prevents a count being added between reading the store and marking rows reported, which
    /// would otherwise lose or double-report it.
    /// </summary>
    private readonly AsyncLock _counting = new AsyncLock();
    private readonly IFamilyAvailability _availability;
    private readonly IFamilyEventReporter _reporter;
    private readonly IFamilyFileProtectionStore _store;
    private readonly ICurrentUser _currentUser;
    private readonly TimeProvider _timeProvider;

    public FamilyFileProtectionReporter(
        IFamilyAvailability availability,
        IFamilyEventReporter reporter,
        IFamilyFileProtectionStore store,
        ICurrentUser currentUser,
        TimeProvider timeProvider)
    {
        _availability = availability;
        _reporter = reporter;
        _store = store;
        _currentUser = currentUser;
        _timeProvider = timeProvider;
    }

    public async Task Handle(FamilyAvailabilityChanged notification, CancellationToken cancellationToken)
    {
        using var @lock = await _counting.LockAsync(cancellationToken).ConfigureAwait(false);

        // Counts gathered while membership was pending are discarded if the membership, once
        // known, turns out not to send events.
        if (_availability.IsMembershipKnown && !CanSend() && _currentUser.IsLoggedIn())
        {
            _store.Clear(_currentUser.User.Id);
        }
    }

    public Task Handle(MalwareRemoved notification, CancellationToken cancellationToken)
    {
        return Count(FamilyEventIdentifier.MalwareRemoved, 1, cancellationToken);
    }

    public Task Handle(MalwareKept notification, CancellationToken cancellationToken)
    {
        // Kept malware bypasses the store and lock, is sent immediately with a null count, and is
        // not gated on membership or login.
        _reporter.Report(new FamilyEvent(
            FamilyEventIdentifier.MalwareKept,
            _timeProvider.GetUtcNow(),
            null));

        return Task.CompletedTask;
    }

    public Task Handle(SystemScanFinished notification, CancellationToken cancellationToken)
    {
        return Count(FamilyEventIdentifier.ScanThreatsFound, notification.ThreatsFound, cancellationToken);
    }

    public Task Handle(VulnerableAppsDetected notification, CancellationToken cancellationToken)
    {
        return Count(FamilyEventIdentifier.VulnerableAppDetected, notification.Count, cancellationToken);
    }

    public async Task ReportCounts(CancellationToken cancellationToken)
    {
        using var @lock = await _counting.LockAsync(cancellationToken).ConfigureAwait(false);

        if (!CanSend() || !_currentUser.IsLoggedIn())
        {
            return;
        }

        var userId = _currentUser.User.Id;
        var today = Today();
        var counts = _store.Get(userId);

        // Days after today, for example after the clock moves back, are skipped. A row is re-sent
        // with its full total, not the difference: Count 5 with Reported 3 sends 5 and then sets
        // Reported to 5.
        foreach (var dayCount in counts.Where(dayCount => dayCount.Day <= today && dayCount.Count > dayCount.Reported))
        {
            _reporter.Report(new FamilyEvent(
                dayCount.Identifier,
                dayCount.Day.Start(_timeProvider.LocalTimeZone),
                dayCount.Count));
            _store.MarkReported(userId, dayCount.Day, dayCount.Identifier, dayCount.Count);
        }

        // Uses the snapshot read above. Past days are deleted once sent, while today's rows remain
        // so later counts add to them and are re-sent with the new total.
        foreach (var day in counts.Select(dayCount => dayCount.Day).Where(day => day < today).Distinct())
        {
            _store.Remove(userId, day);
        }
    }

    private async Task Count(FamilyEventIdentifier identifier, int count, CancellationToken cancellationToken)
    {
        // A zero count, such as a scan with no threats, stores nothing and does not take the lock.
        if (count <= 0)
        {
            return;
        }

        using var @lock = await _counting.LockAsync(cancellationToken).ConfigureAwait(false);

        // Pending membership (enabled but not yet known) still stores counts, so they can be sent
        // later or cleared by the availability handler.
        if (!_currentUser.IsLoggedIn() || (!CanSend() && !IsMembershipPending()))
        {
            return;
        }

        _store.Add(_currentUser.User.Id, Today(), identifier, count);
    }

    private bool CanSend()
    {
        return _availability.Membership is { ShouldSendEvents: true };
    }

    private bool IsMembershipPending()
    {
        var availability = _availability;

        return availability is { IsEnabled: true, IsMembershipKnown: false };
    }

    private DateOnly Today()
    {
        // The stored day is the local calendar date of the current UTC time.
        return _timeProvider.GetUtcNow().Of(_timeProvider.LocalTimeZone);
    }
}
