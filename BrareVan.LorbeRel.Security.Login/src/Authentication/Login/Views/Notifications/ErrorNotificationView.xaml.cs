namespace BrareVan.LorbeRel.Security.Authentication.Login.Views.Notifications;

public partial class ErrorNotificationView : UI.Aurora.Controls.Controls.Notifications.ToastNotification
{
}
