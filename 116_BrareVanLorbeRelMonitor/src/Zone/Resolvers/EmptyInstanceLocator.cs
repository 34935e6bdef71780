/*
 * Supplies one shared locator that never yields an object and whose disposal methods do nothing.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Monitor.Zone.Resolvers;

internal class EmptyInstanceLocator : IInstanceLocator<object>
{
    /// <summary>
    /// A single shared instance is enough because the locator holds no state.
    /// </summary>
    public static readonly IInstanceLocator<object> Instance = new EmptyInstanceLocator();

    public void Dispose()
    {
        // Empty implementation intended
    }

    public object? GetInstance()
    {
        return null;
    }

    public void DisposeInstance()
    {
        // Empty implementation intended
    }
}
