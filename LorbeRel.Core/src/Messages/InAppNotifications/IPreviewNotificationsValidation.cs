namespace LorbeRel.Core.Messages.InAppNotifications;

/// <summary> Says whether in-app notification previews may pop up now. </summary>
public interface IPreviewNotificationsValidation
{
    bool IsValidToNotify();
}
