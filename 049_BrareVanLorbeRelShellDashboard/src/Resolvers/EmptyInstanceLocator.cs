/*
 * Locator that supplies no instance: GetInstance returns null and both disposal methods do
 * nothing, so one shared Instance can serve everywhere.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Shell.Dashboard.Resolvers;

internal class EmptyInstanceLocator : IInstanceLocator<object>
{
    public static readonly IInstanceLocator<object> Instance = new EmptyInstanceLocator();

    public void Dispose()
    {
    }

    public object? GetInstance()
    {
        return null;
    }

    public void DisposeInstance()
    {
    }
}
