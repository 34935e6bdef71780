/*
 * Event shape whose body is ignored, used to read only the type tag of a message.
 */
using System.Text.Json.Serialization;

namespace DraviRel.Telio.Entities
{
    internal class TelioEmptyEvent : TelioTypedEvent<TelioEmpty>
    {
    }
}
