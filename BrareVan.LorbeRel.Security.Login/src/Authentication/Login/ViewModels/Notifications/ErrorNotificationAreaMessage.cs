/*
 * Describes one message for the login error notification area as a settable INotificationMessage.
 * By default it is closable, has an empty area name, and takes its close-button automation name
 * from localized resources. Content, timings and callbacks are left for the creator to fill.
 */
using System;
using BrareVan.UI.Aurora.Controls.Notifications;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Security.Authentication.Login.ViewModels.Notifications;

public class ErrorNotificationAreaMessage : INotificationMessage
{
    public string Id { get; set; }

    public string AreaName { get; set; } = string.Empty;

    public bool IsClosable { get; set; } = true;

    public object Content { get; set; }

    public TimeSpan? ExpirationTime { get; set; }

    public TimeSpan? GracePeriod { get; set; }

    public Action OnClick { get; set; }

    public Action OnClose { get; set; }

    public Action OnShown { get; set; }

    public Action OnCloseClick { get; set; }

    public string CloseButtonAutomationName { get; set; } = TranslationKeys.AuroraExitButtonControlAutomationName.GetEnumValue();
}
