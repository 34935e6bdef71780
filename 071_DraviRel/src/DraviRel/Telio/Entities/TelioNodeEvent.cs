using System.Text.Json.Serialization;
using DraviRel.Network.Common;

namespace DraviRel.Telio.Entities
{
    /// <summary>
    /// Event with type "node", whose body deserializes to TelioNode.
    /// </summary>
    public class TelioNodeEvent : TelioTypedEvent<TelioNode>
    {
    }
}
