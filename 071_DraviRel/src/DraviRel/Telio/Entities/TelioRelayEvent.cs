/*
 * Typed event carrying a relay body, built for messages whose type is relay.
 */
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;

namespace DraviRel.Telio.Entities
{
    public class TelioRelayEvent : TelioTypedEvent<TelioRelay>
    {
    }
}
