/*
 * A do-nothing instance locator: GetInstance returns null and both dispose methods are empty, so
 * the one shared Instance can be disposed repeatedly.
 */
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Resolvers;

internal class EmptyInstanceLocator : IInstanceLocator<object>
{
    public static readonly IInstanceLocator<object> Instance = new EmptyInstanceLocator();

    public void Dispose()
    {
        // NOOP
    }

    public object GetInstance() => default;

    public void DisposeInstance()
    {
        // NOOP
    }
}
