/*
 * Contract for asynchronously handling one message type without returning a result.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts.PubSub;

/// <summary>
/// Since T is contravariant, a handler for a base type accepts derived messages.
/// </summary>
public interface IEventHandler<in T>
{
    Task Handle(T message);
}
