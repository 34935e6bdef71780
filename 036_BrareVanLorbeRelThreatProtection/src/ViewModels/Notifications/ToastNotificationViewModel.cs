namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;

/// <summary>
/// Content of a plain toast: a heading and a line under it.
/// </summary>
public sealed class ToastNotificationViewModel
{
    public string Heading { get; set; } = string.Empty;
    public string SubHeading { get; set; } = string.Empty;
}
