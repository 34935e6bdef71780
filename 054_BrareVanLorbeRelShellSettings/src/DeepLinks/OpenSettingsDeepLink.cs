/*
 * Handles settings deep links by mapping the link's action name to a settings tab key. It then
 * navigates to that tab with a URI that carries the original action as a query parameter. Actions
 * exposes the table's keys so the handler can be registered for exactly those actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Shell.Settings.DeepLinks;

internal class OpenSettingsDeepLink : IDeepLinkHandler
{
    /// <summary>
    /// Lookups use the dictionary's default case-sensitive comparer. Several actions share one tab:
    /// "dnssettings", "selectprotocol", "autoconnect" and "autoconnectsettings" all open
    /// "connection".
    /// </summary>
    private static readonly IDictionary<string, string> _actionViewModelPairs = new Dictionary<string, string>
    {
        ["settings"] = "general",
        ["generalsettings"] = "general",
        ["killswitchsettings"] = "ks",
        ["splittunnelingsettings"] = "split_tunneling",
        ["accountsettings"] = "account",
        ["referralssettings"] = "refer_a_friend",
        ["dnssettings"] = "connection",
        ["selectprotocol"] = "connection",
        ["autoconnect"] = "connection",
        ["autoconnectsettings"] = "connection",
    };

    private readonly INavigator _navigator;

    public OpenSettingsDeepLink(INavigator navigator)
    {
        _navigator = navigator;
    }

    public static string[] Actions => _actionViewModelPairs.Keys.ToArray();

    public async Task Process(DeepLink deepLinkAction, CancellationToken ct)
    {
        // An action missing from the table throws ArgumentException instead of navigating.
        if (!_actionViewModelPairs.TryGetValue(deepLinkAction.Action, out var viewModel))
        {
            throw new ArgumentException($"Invalid deep link {deepLinkAction}");
        }

        var navigationToken = CancellationToken.None;
        // For action "selectprotocol" the URI is "connection?action=selectprotocol". Navigation
        // gets CancellationToken.None, passed by ref as the method requires, so cancelling ct does
        // not stop the navigation.
        await _navigator.NavigateToSettingsTab((NavigationUri)$"{viewModel}?action={deepLinkAction.Action}", ref navigationToken);
    }
}
