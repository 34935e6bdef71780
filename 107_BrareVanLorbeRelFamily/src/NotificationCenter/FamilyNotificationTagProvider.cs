/*
 * Chooses the notification-center topics from the current family availability and asks for a
 * resubscription when that choice changes. GetTopics computes the tags and records them as the
 * subscribed set. Handle runs on each availability change, computes the tags again and publishes
 * NotificationCenterResubscribed only when they differ from the recorded set. Only GetTopics
 * updates the recorded set.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Family.Availability;
using BrareVan.LorbeRel.Family.Models;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Models.Notifications.Popups;

namespace BrareVan.LorbeRel.Family.NotificationCenter;

internal sealed class FamilyNotificationTagProvider :
    INotificationSubscriptionTopicProvider,
    IEventHandler<FamilyAvailabilityChanged>
{
    public const string GroupUpdateTag = "group_security.group_update";

    public const string AlertTag = "group_security.alert";

    private readonly IFamilyAvailability? _availability;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<FamilyNotificationTagProvider> _logger;

    // The tags the notification center is currently bound to; empty until the first lookup.
    private string[] _subscribedTags = [];

    public FamilyNotificationTagProvider(
        IFamilyAvailability availability,
        IEventFacade eventFacade,
        ILogger<FamilyNotificationTagProvider> logger)
    {
        _availability = availability;
        _eventFacade = eventFacade;
        _logger = logger;
    }

    public Task<string[]> GetTopics()
    {
        _subscribedTags = CurrentTags();
        return Task.FromResult(_subscribedTags);
    }

    public Task Handle(FamilyAvailabilityChanged notification, CancellationToken cancellationToken)
    {
        string[] tags = CurrentTags();
        // SequenceEqual depends on order, which is safe here because CurrentTags always lists the
        // tags in the same order. Before the first GetTopics call the recorded set is empty, so
        // any non-empty result triggers a resubscribe.
        if (tags.SequenceEqual(_subscribedTags))
        {
            return Task.CompletedTask;
        }

        _logger.LogInformation(
            "Family notification tags changed to [{Tags}], resubscribing",
            string.Join(", ", tags));
        return _eventFacade.Publish(new NotificationCenterResubscribed(), cancellationToken);
    }

    /// <summary>
    /// The manager case is checked first, so a manager gets both tags even when IsEnabled is false.
    /// A null availability or null Membership fails both property patterns and yields no tags.
    /// </summary>
    private string[] CurrentTags() => _availability switch
    {
        { Membership.Role: FamilyRole.Manager } => [GroupUpdateTag, AlertTag],
        { IsEnabled: true } => [GroupUpdateTag],
        _ => [],
    };
}
