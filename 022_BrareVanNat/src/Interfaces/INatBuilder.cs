/*
 * Lets callers turn routing on or off per adapter name, start with an optional existing
 * configuration, and read options.
 */
using BrareVan.Nat.Mapping;

namespace BrareVan.Nat.Interfaces
{
    public interface INatBuilder
    {
        void EnableAdapterRouting(string adapterName);

        void DisableAdapterRouting(string adapterName);

        INatConfiguration Start(INatConfiguration? natConfiguration = null);
        RoutingOptions Options { get; }
    }
}
