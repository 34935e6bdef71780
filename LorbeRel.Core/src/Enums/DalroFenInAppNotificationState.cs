namespace LorbeRel.Core.Enums;

public enum DalroFenInAppNotificationState
{
    None,
    Success,
    Warning,
    Error,
    FilesReceivedFrom,
    RejectedByMeFilesReceived
}
