using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.ThreatProtection.UI.Common;

namespace BrareVan.LorbeRel.ThreatProtection.UI.DeepLinks;

internal static class ThreatProtectionDomain
{
    /// <summary>The threat protection tab of the main screen.</summary>
    public static readonly NavigationUri Uri = $"{ShellNavigatorExtensions.Main}/{NavigationConstants.BaseUri}";
}
