using System;

namespace LorbeRel.Core.Models.InAppNotifications;

/// <summary>
/// Filter for getting in-app notification data.
/// </summary>
public class InAppNotificationDataFilter
{
    /// <summary>
    /// Each constructor sets only its own fields, so the rest keep defaults: Id is Guid.Empty
    /// unless the Guid constructor ran, MessageId null unless the string one ran.
    /// </summary>
    public int UserId { get; }
    public int Limit { get; }
    /// <summary>
    /// Limit and Skip are only set by the paging constructor; the id and message-id constructors
    /// leave both at zero rather than int.MaxValue and 0.
    /// </summary>
    public int Skip { get; }
    public Guid Id { get; }
    public string? MessageId { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="InAppNotificationDataFilter"/> class.
    /// </summary>
    /// <param name="userId">Id of the user.</param>
    /// <param name="limit">Limit for the number of notifications.</param>
    /// <param name="skip">Notifications to skip.</param>
    public InAppNotificationDataFilter(int userId, int limit = int.MaxValue, int skip = 0)
    {
        UserId = userId;
        // Values are stored as given, with no range check, so negative or zero counts pass
        // through.
        Limit = limit;
        Skip = skip;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InAppNotificationDataFilter"/> class.
    /// </summary>
    /// <param name="userId">Id of the user.</param>
    /// <param name="id">Id of the notification.</param>
    public InAppNotificationDataFilter(int userId, Guid id)
    {
        UserId = userId;
        Id = id;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InAppNotificationDataFilter"/> class.
    /// </summary>
    /// <param name="userId">Id of the user.</param>
    /// <param name="messageId">Id of the message.</param>
    public InAppNotificationDataFilter(int userId, string messageId)
    {
        UserId = userId;
        MessageId = messageId;
    }
}
