using System.Collections.Concurrent;
using System.Globalization;
using BrareVan.LorbeRel.Family.Api;
using BrareVan.LorbeRel.Family.Devices;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Family.Events;

/// <summary>
/// Queues events in the store and feature states in memory; SendPending sends them for this device.
/// </summary>
internal sealed class FamilyEventReporter : IFamilyEventReporter
{
    private readonly ConcurrentDictionary<FamilyFeature, bool> _pendingStates = new();
    private readonly SemaphoreSlim _sending = new(1, 1);
    private readonly IFamilyEventStore _store;
    private readonly IFamilyApiClient _api;
    private readonly IFamilyDevice _device;
    private readonly ICurrentUser _currentUser;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<FamilyEventReporter> _logger;

    public FamilyEventReporter(IFamilyEventStore store, IFamilyApiClient api, IFamilyDevice device,
        ICurrentUser currentUser, TimeProvider timeProvider, ILogger<FamilyEventReporter> logger)
    {
        _store = store;
        _api = api;
        _device = device;
        _currentUser = currentUser;
        _timeProvider = timeProvider;
        _logger = logger;
    }

    public void Report(FamilyEvent familyEvent)
    {
        if (_currentUser.User is not { } user)
        {
            return;
        }

        _store.Add(user.Id, new QueuedFamilyEvent(Guid.NewGuid(), familyEvent), _timeProvider.GetUtcNow());
    }

    public void ReportState(FamilyFeature feature, bool isOn) => _pendingStates[feature] = isOn;

    public async Task SendPending(CancellationToken cancellationToken)
    {
        if (_currentUser.User is not { } user)
        {
            return;
        }

        await _sending.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            var queued = _store.Get(user.Id);
            if (queued.Count == 0 && _pendingStates.IsEmpty)
            {
                return;
            }

            var deviceId = await _device.GetId(cancellationToken).ConfigureAwait(false);
            if (queued.Count > 0)
            {
                var result = await _api.SendEvents(deviceId, queued.Select(ToContract).ToArray(), cancellationToken)
                    .ConfigureAwait(false);
                // A refused batch would be refused again, so it is dropped like a sent one; a temporary
                // failure keeps it for the next send.
                if (result.Failure is FamilyApiFailure.None or FamilyApiFailure.Rejected)
                {
                    _store.Remove(queued.Select(queuedEvent => queuedEvent.Id));
                }

                LogResult("events", result);
            }

            foreach (var (feature, isOn) in _pendingStates.ToArray())
            {
                var result = await _api.UpdateFeatureState(deviceId, ToIdentifier(feature),
                    new FeatureStateContract(Guid.NewGuid().ToString(), isOn ? "on" : "off"), cancellationToken)
                    .ConfigureAwait(false);
                if (result.Failure is not FamilyApiFailure.Temporary)
                {
                    _pendingStates.TryRemove(new KeyValuePair<FamilyFeature, bool>(feature, isOn));
                }

                LogResult("feature state", result);
            }
        }
        finally
        {
            _sending.Release();
        }
    }

    private static EventContract ToContract(QueuedFamilyEvent queued) => new(
        queued.Id.ToString(),
        ToIdentifier(queued.Event.Identifier),
        queued.Event.OccurredAt.UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture),
        queued.Event.Count is { } count ? new EventMetadataContract(count) : null);

    /// <summary>
    /// Names are sent in snake case, e.g. MaliciousWebsiteBlocked as malicious_website_blocked.
    /// </summary>
    private static string ToIdentifier<T>(T value) where T : struct, Enum =>
        string.Concat(value.ToString().Select((c, i) => char.IsUpper(c) && i > 0 ? "_" + char.ToLowerInvariant(c) : char.ToLowerInvariant(c).ToString()));

    private void LogResult(string what, FamilyApiResult result)
    {
        if (result.Failure != FamilyApiFailure.None)
        {
            _logger.LogWarning(result.Exception, "Failed to send family {What}: {Error}", what, result.Error);
        }
    }
}
