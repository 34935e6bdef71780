using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation;

public static class FileSharingNavigatorExtensions
{
    /// <summary> The history page ("History") inside the file sharing tab ("fileSharing"). </summary>
    public static Task NavigateToFileSharingHistory(this INavigator navigator, CancellationToken ct = default)
        => navigator.Navigate(ShellNavigatorExtensions.Main + "/fileSharing/History", ct);
}
