/*
 * Typed event carrying a node body, built for messages whose type is node.
 */
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;

namespace DraviRel.Telio.Entities
{
    public class TelioNodeEvent : TelioTypedEvent<TelioNode>
    {
    }
}
