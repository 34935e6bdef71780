using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Family.Api;
using BrareVan.LorbeRel.Family.Models;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.Family.Availability;

/// <summary>
/// The user's family membership, fetched from the group service when the user changes and when the
/// group changes on the server, and forgotten on logout. Each change publishes FamilyAvailabilityChanged.
/// </summary>
internal sealed class FamilyAvailability : IFamilyAvailability, IOnUserChange, IEventHandler<FamilyGroupChanged>, IBeforeLogout
{
    private readonly IFamilyApiClient _api;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<FamilyFeatureConfig> _config;
    private readonly ILogger<FamilyAvailability> _logger;
    private volatile State _state = State.Unknown;

    public FamilyAvailability(IFamilyApiClient api, IEventFacade eventFacade, IOptionsMonitor<FamilyFeatureConfig> config,
        ILogger<FamilyAvailability> logger)
    {
        _api = api;
        _eventFacade = eventFacade;
        _config = config;
        _logger = logger;
    }

    public bool IsEnabled => _config.CurrentValue.IsFamilyEnabled;

    public bool IsAvailable => IsEnabled && Membership is not null;

    public FamilyMembership? Membership => _state.Membership;

    public bool IsMembershipKnown => _state.IsKnown;

    public Task OnUserChanged(User user, CancellationToken cancellationToken) => Refresh(cancellationToken);

    public Task Handle(FamilyGroupChanged message, CancellationToken token) => Refresh(token);

    public Task OnBeforeLogout(CancellationToken cancellationToken) => Set(State.Unknown);

    /// <summary>
    /// The first group is the user's membership; a failed fetch keeps what was known before.
    /// </summary>
    public async Task Refresh(CancellationToken cancellationToken)
    {
        if (!IsEnabled)
        {
            return;
        }

        var result = await _api.GetUserGroups(cancellationToken).ConfigureAwait(false);
        if (!result.IsSuccess)
        {
            _logger.LogWarning("Failed to get the family groups: {Error}", result.Error);
            return;
        }

        var membership = result.Groups.FirstOrDefault() is { } group
            ? new FamilyMembership(group.Role, group.MaxSeats, group.UsedSeats, group.SendEvents, group.SendAlerts)
            {
                GroupName = group.Name ?? string.Empty,
                Members = (group.Members ?? []).Select(member => new FamilyMember(member.Name, member.Role)).ToArray()
            }
            : null;
        await Set(new State(true, membership)).ConfigureAwait(false);
    }

    private Task Set(State state)
    {
        if (_state == state)
        {
            return Task.CompletedTask;
        }

        _state = state;
        return _eventFacade.Publish(new FamilyAvailabilityChanged());
    }

    private sealed record State(bool IsKnown, FamilyMembership? Membership)
    {
        public static readonly State Unknown = new(false, null);
    }
}
