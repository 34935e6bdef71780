/*
 * Contract for a parameterless, synchronous setup step that returns nothing.
 */
namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts.PubSub;

public interface IMessagingInitializer
{
    void Initialize();
}
