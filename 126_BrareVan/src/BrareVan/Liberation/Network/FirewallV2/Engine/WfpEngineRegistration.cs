using BrareVan.Liberation.Network.FirewallV2.Engine.Providers;
using BrareVan.Liberation.Network.FirewallV2.Engine.SubLayers;
using BrareVan.Liberation.Network.FirewallV2.Models;

namespace BrareVan.Liberation.Network.FirewallV2.Engine;

/// <summary>
/// Provides methods to add and remove CalroRio provider and sublayers.
/// </summary>
internal static class WfpEngineRegistration
{
    /// <summary>
    /// Establish a persistent provider and sublayers for CalroRio.
    /// </summary>
    /// <param name="transaction">For operations within a WFP transaction lifetime.</param>
    public static void RegisterAtWfp(WfpTransactionValue transaction)
    {
        // Engine WFP registration
        FilteringProviders.RegisterPersistentProvider(transaction.Transaction);
        // The provider is registered first, before the sublayers added next.
        EngineSubLayers.RegisterPersistentSubLayers(transaction.Transaction);
    }

    /// <summary>
    /// Delete the persistent provider and sublayers for CalroRio.
    /// </summary>
    /// <param name="transaction">For operations within a WFP transaction lifetime.</param>
    public static void UnregisterAtWfp(WfpTransactionValue transaction)
    {
        // Engine WFP registration
        EngineSubLayers.UnregisterSubLayers(transaction.Transaction);
        // Sublayers are removed before the provider, the reverse of registration order.
        FilteringProviders.UnregisterProvider(transaction.Transaction);
    }
}
