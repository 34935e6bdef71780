/*
 * Presents one login error as a heading, a subheading and an optional link, with a command that
 * opens the link in the browser. The constructor assigns through the property setters, so their
 * equality guards and notifications apply from the start. HasLink is derived from LinkText and
 * LinkUrl, so both of those setters announce HasLink too. ToString joins a localized prefix with
 * the heading and subheading.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Security.Authentication.Login.ViewModels.Notifications;

public class ErrorNotificationViewModel : Caliburn.Micro.PropertyChangedBase
{
    private readonly IBrowser _browser;

    public string Heading
    {
        get; set
        {
            // Ordinal comparison, so a change in letter case alone, such as "Error" to "error",
            // counts as a change and notifies.
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public string SubHeading
    {
        get; set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public string LinkText
    {
        get; set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            // HasLink depends on this value, so it is announced before the property itself.
            NotifyOfPropertyChange(nameof(HasLink));
            NotifyOfPropertyChange();
        }
    }

    public string LinkUrl
    {
        get; set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(HasLink));
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand OpenSupportPageCommand { get; }

    /// <summary>
    /// Needs both values to be non-whitespace; for example, text "Help" with a URL of "  " gives
    /// false.
    /// </summary>
    public bool HasLink => !string.IsNullOrWhiteSpace(LinkText) && !string.IsNullOrWhiteSpace(LinkUrl);

    public ErrorNotificationViewModel(
        IBrowser browser,
        ICommandFactory commandFactory,
        string heading,
        string subHeading,
        string linkText,
        string linkUrl)
        {
        _browser = browser;
        
        Heading = heading;
        SubHeading = subHeading;
        LinkText = linkText;
        LinkUrl = linkUrl;
        // The command runs OpenSupportPageUrl, which reads LinkUrl when it executes, not when the
        // command is created.
        OpenSupportPageCommand = commandFactory.Create("OpenSupportPageCommand", OpenSupportPageUrl);
    }

    public override string ToString()
    {
        // For heading "A" and subheading "B" this yields the localized prefix, then " A, B.".
        return $"{TranslationKeys.LoginErrorProvideSubtitle.GetEnumValue()} {Heading}, {SubHeading}.";
    }

    private async Task OpenSupportPageUrl(CancellationToken ct)
    {
        await _browser.Open(LinkUrl);
    }
}
