/*
 * Thin wrappers that pass the engine handle of an open EngineTransaction to WfpRegistration.
 * Registering or unregistering the persistent provider therefore runs inside that transaction and
 * commits or aborts along with it.
 */
using BrareVan.Liberation.Network.Native;

namespace BrareVan.Liberation.Network.FirewallV2.Engine.Providers;

/// <summary>
/// Defines methods for registering a CalroRio provider.
/// </summary>
internal static class FilteringProviders
{
    public static void RegisterPersistentProvider(EngineTransaction transaction)
    {
        WfpRegistration.RegisterPersistentProvider(transaction.EngineHandle);
    }

    public static void UnregisterProvider(EngineTransaction transaction)
    {
        WfpRegistration.UnregisterProvider(transaction.EngineHandle);
    }
}
