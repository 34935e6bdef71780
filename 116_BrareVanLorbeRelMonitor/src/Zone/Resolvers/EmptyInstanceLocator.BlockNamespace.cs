/*
 * Null-object locator: GetInstance always returns null and both dispose methods do nothing, so the
 * single shared Instance can stand in wherever no object exists.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Monitor.Zone.Resolvers
{
    internal class EmptyInstanceLocator : IInstanceLocator<object>
    {
        public static readonly IInstanceLocator<object> Instance = new EmptyInstanceLocator();

        public void Dispose()
        {
           // nothing to dispose
        }

        public object GetInstance()
        {
            return null;
        }

        public void DisposeInstance()
        {
            // nothing to dispose
        }
    }
}
