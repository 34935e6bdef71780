using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;

/// <summary>
/// Routes of the shell: the "Main" screen with its tabs (settings is one of them) and the "Login" target.
/// </summary>
public static class ShellNavigatorExtensions
{
    public const string Main = "/Main";
    public const string Settings = Main + "/settings";
    public const string Login = "Login";

    public static Task NavigateToMain(this INavigator navigator, in CancellationToken ct = default)
        => navigator.Navigate(Main, ct);

    public static Task NavigateToMainTab(this INavigator navigator, NavigationUri tab, in CancellationToken ct = default)
        => navigator.Navigate($"{Main}/{tab}", ct);

    public static Task NavigateToSettings(this INavigator navigator, in CancellationToken ct = default)
        => navigator.Navigate(Settings, ct);

    public static Task NavigateToSettingsTab(this INavigator navigator, NavigationUri tab, in CancellationToken ct = default)
        => navigator.Navigate($"{Settings}/{tab}", ct);

    public static Task NavigateToLogin(this INavigator navigator, in CancellationToken ct = default)
        => navigator.Navigate(Login, ct);

    /// <summary> The login screen reads "isFromNoNet" to show its no-network state. </summary>
    public static Task NavigateToNoNetLogin(this INavigator navigator, in CancellationToken ct = default)
        => navigator.Navigate(Login + "?isFromNoNet=true", ct);
}
