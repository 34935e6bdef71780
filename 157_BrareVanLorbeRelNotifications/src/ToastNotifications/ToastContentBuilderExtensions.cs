/*
 * Chainable helpers that BuildAndShowToast uses to add an optional logo, an optional hero image
 * and action entries to a ToastContentBuilder. Each helper returns the builder.
 */
#nullable enable
using Microsoft.Toolkit.Uwp.Notifications;
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Common;

namespace BrareVan.LorbeRel.Notifications.ToastNotifications;

public static class ToastContentBuilderExtensions
{
    /// <summary>
    /// A supplied override always wins. With none, the backup is added only when useIconFallback is
    /// true; otherwise no logo is added.
    /// </summary>
    public static ToastContentBuilder BuildAppLogoOverrideImage(this ToastContentBuilder builder, Uri? appLogoOverride, Uri appLogoOverrideBackup, bool useIconFallback)
    {
        return appLogoOverride is null
            ? useIconFallback ? builder.AddAppLogoOverride(appLogoOverrideBackup) : builder
            : builder.AddAppLogoOverride(appLogoOverride);
    }

    /// <summary>
    /// A null hero image leaves the builder unchanged.
    /// </summary>
    public static ToastContentBuilder BuildHeroImage(this ToastContentBuilder builder, Uri? heroImage)
    {
        return heroImage is not null
            ? builder.AddHeroImage(heroImage)
            : builder;
    }

    public static ToastContentBuilder BuildActions(this ToastContentBuilder builder, IEnumerable<NotificationAction> actions)
    {
        foreach (var action in actions)
        {
            if (!action.ShowButton)
            {
                // SetProtocolActivation here sets the activation for the whole toast, not just
                // this line. The last non-button action wins, and BuildAndShowToast then replaces
                // it when DefaultActionArguments is non-empty.
                builder.AddText(action.Content)
                       .SetProtocolActivation(action.UseDeepLink
                       ? new Uri($"lorberel://{action.Arguments}")
                       : new Uri($"{Consts.NotificationCenterProtocolAction}:{action.Arguments}"));
                continue;
            }

            if (action.UseDeepLink)
            {
                builder = builder.AddButton(new ToastButton()
                    .SetContent(action.Content)
                    .SetProtocolActivation(new Uri($"lorberel://{action.Arguments}")));

                continue;
            }

            builder = builder.AddButton(new ToastButton()
                .SetContent(action.Content)
                .SetProtocolActivation(new Uri($"{Consts.NotificationCenterProtocolAction}:{action.Arguments}")));
        }

        return builder;
    }
}
