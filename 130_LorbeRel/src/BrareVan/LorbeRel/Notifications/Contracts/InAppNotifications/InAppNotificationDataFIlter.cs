/*
 * Query options for in-app notifications: either a page of a user's items or one message by its
 * id.
 */
namespace BrareVan.LorbeRel.Notifications.Contracts.InAppNotifications;

public struct InAppNotificationDataFilter
{
    public int UserId { get; }
    public int Limit { get; }
    public int Skip { get; }
    public string MessageId { get; }

    /// <summary>
    /// Paging form: by default, no limit and nothing skipped. MessageId is empty to mark that no
    /// single message is targeted.
    /// </summary>
    public InAppNotificationDataFilter(int userId, int limit = int.MaxValue, int skip = 0)
    {
        MessageId = string.Empty;
        UserId = userId;
        Limit = limit;
        Skip = skip;
    }

    /// <summary>
    /// Single-message form: Limit and Skip are both 0, and only UserId and MessageId carry meaning.
    /// </summary>
    public InAppNotificationDataFilter(int userId, string messageId)
    {
        Limit = 0;
        Skip = 0;
        MessageId = string.Empty;
        UserId = userId;
        MessageId = messageId;
    }
}
