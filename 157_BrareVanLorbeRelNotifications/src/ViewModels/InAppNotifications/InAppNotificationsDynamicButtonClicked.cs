/*
 * Event raised by a dynamic content button, carrying its deep link, text and analytics key. The
 * dynamic details view model republishes it as a click and closes the window when
 * CloseWindowAfterExecution is true, which is the default.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications;

public class InAppNotificationsDynamicButtonClicked : IBaseEvent
{
    public string DeepLink { get; }
    public string ButtonText { get; }
    public string AnalyticsKey { get; }
    /// <summary>
    /// This is the only settable property, so a handler can change whether the window closes after
    /// the event is built.
    /// </summary>
    public bool CloseWindowAfterExecution { get; set; }

    public InAppNotificationsDynamicButtonClicked(
        string deepLink,
        string buttonText,
        string analyticsKey,
        bool closeWindowAfterExecution = true)
    {
        DeepLink = deepLink;
        ButtonText = buttonText;
        AnalyticsKey = analyticsKey;
        CloseWindowAfterExecution = closeWindowAfterExecution;
    }
}
