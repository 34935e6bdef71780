using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.FileSharing
{
    public record DalroFenCancelTransfer(Guid Transfer) : IBaseEvent;

    public record DalroFenAcceptFileTransfer(Guid TransferIdentifier, string? FileId) : IBaseEvent;

    public record DalroFenShowFileTransferHistory : IBaseEvent;
}

namespace LorbeRel.Core.Messages.InAppNotifications
{
    /// <summary>A file transfer changed; <see cref="Transfer"/> is empty when the change is not about one transfer.</summary>
    public record FileTransferChange(Guid Transfer = default) : IBaseEvent;

    public record InAppNotificationExpired(Guid ExpiredNotificationGuid) : IBaseEvent;

    public record InAppnotificationDetailsContainerCloseRequest : IBaseEvent;

    public record InAppnotificationDetailsContainerDisabled : IBaseEvent;
}

namespace LorbeRel.Core.Messages.Header
{
    public record CloseInAppNotificationPopup : IBaseEvent;
}

namespace LorbeRel.Core.Messages.Meshnet
{
    public record MeshnetAllowAlwaysAcceptFilesMessage(string DeviceIp) : IBaseEvent;
}
