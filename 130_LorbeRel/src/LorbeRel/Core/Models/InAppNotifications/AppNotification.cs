/*
 * Holds what one in-app notification shows: text, icon and image, a headline and body with their
 * alignment, optional dynamic body content, expiry, dismissibility and its action lists.
 */
using System;
using System.Collections.Generic;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;

namespace LorbeRel.Core.Models.InAppNotifications;

public class AppNotification
{
    public string Icon { get; set; }

    public string Title { get; set; }

    public string Body { get; set; }

    public List<InAppNotificationAction> Actions { get; set; }

    public ICollection<InAppNotificationAction> CloseActions { get; set; }

    /// <summary>
    /// True when Actions is null or empty, so a notification with only CloseActions still counts as
    /// informational.
    /// </summary>
    public bool Informational => Actions == null || Actions.Count == 0;

    public DateTime Expiry { get; set; }

    public string Label { get; set; }

    public string Image { get; set; }

    public bool IsImageSvg { get; set; }

    public string Headline { get; set; }

    public Alignment HeadlineAlignment { get; set; }

    public string MainBodyText { get; set; }

    public Content DynamicMainBodyContent { get; set; }

    public Alignment BodyAlignment { get; set; }

    public double MainBodyTextFontSize { get; set; }

    public bool Dismissible { get; set; }
}
