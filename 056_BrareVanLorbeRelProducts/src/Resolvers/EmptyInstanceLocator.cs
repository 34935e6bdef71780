/*
 * Null-object locator: GetInstance returns null and both dispose methods do nothing, so share the
 * static Instance.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Products.Resolvers;

internal class EmptyInstanceLocator : IInstanceLocator<object>
{
    public static readonly IInstanceLocator<object> Instance = new EmptyInstanceLocator();

    public void Dispose()
    {
    }

    public object GetInstance() => null!;

    public void DisposeInstance()
    {
    }
}
