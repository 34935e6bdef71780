using System.Linq;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Exceptions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

/// <summary>
/// Custom <see cref="ILayoutManager"/> extensions for easier access.
/// </summary>
public static class LayoutManagerExtensions
{
    /// <summary>
    /// Gets the <see cref="ILeapOnboardingZone"/> instance from the specified <see cref="ILayoutManager"/>.
    /// </summary>
    /// <param name="layoutManager">The layout manager to search within.</param>
    /// <returns>The <see cref="ILeapOnboardingZone"/>.</returns>
    public static ILeapOnboardingZone GetLeapOnboardingZone(this ILayoutManager layoutManager) =>
        layoutManager.GetZone<ILeapOnboardingZone>();

    /// <summary>
    /// Gets the <see cref="ISecuritySuiteZone"/> instance from the specified <see cref="ILayoutManager"/>.
    /// </summary>
    /// <param name="layoutManager">The layout manager to search within.</param>
    /// <returns>The <see cref="ISecuritySuiteZone"/>.</returns>
    public static ISecuritySuiteZone GetSecuritySuiteZone(this ILayoutManager layoutManager) =>
        layoutManager.GetZone<ISecuritySuiteZone>();

    private static T GetZone<T>(this ILayoutManager layoutManager)
        where T : class =>
        layoutManager.Zones.SingleOrDefault(z => z is T) is T zone
            ? zone
            : throw new ShellZoneNotFound(typeof(T).Name);
}
