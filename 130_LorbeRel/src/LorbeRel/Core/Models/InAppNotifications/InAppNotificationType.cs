/*
 * Kinds of in-app notification. Details is the zero default and Unknown is 2, so an unset value
 * reads as Details.
 */
namespace LorbeRel.Core.Models.InAppNotifications;

public enum InAppNotificationType
{
    Details,
    Action,
    Unknown,
    Content,
    Offer,
    NcDetails,
    NcAction,
    UserLogout,
    MeshnetInvitation,
    MeshnetNetworkUpdate,
    DarkWebMonitor,
    Ucp,
    Cosmetic,
    BrazeContentCard,
    Notification,
}
