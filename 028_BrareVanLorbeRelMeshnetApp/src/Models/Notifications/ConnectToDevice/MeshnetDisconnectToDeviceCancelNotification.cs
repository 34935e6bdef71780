/*
 * Event with no members, so subscribers can tell it apart only by its type.
 */
using LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Notifications.ConnectToDevice;

internal class MeshnetDisconnectToDeviceCancelNotification : Event
{
}
