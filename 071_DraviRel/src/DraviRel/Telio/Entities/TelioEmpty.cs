/*
 * Empty body type that lets an event be read for its type field alone.
 */
using System.Text.Json.Serialization;

namespace DraviRel.Telio.Entities
{
    internal class TelioEmpty
    {
    }
}
