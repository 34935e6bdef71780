namespace LorbeRel.Core.Enums;

public enum MelranexDropInAppNotificationState
{
    FilesReceived,
    FilesReceivedFrom,
    RejectedByMeFilesReceived,
}
