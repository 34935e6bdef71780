using System.Text.Json.Serialization;
using DraviRel.Network.Common;

namespace DraviRel.Telio.Entities
{
    /// <summary>
    /// Event with type "relay", whose body deserializes to TelioRelay.
    /// </summary>
    public class TelioRelayEvent : TelioTypedEvent<TelioRelay>
    {
    }
}
