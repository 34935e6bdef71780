/*
 * Typed event carrying an error body, built by TelioWrap for messages whose type is error.
 */
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;

namespace DraviRel.Telio.Entities
{
    public class TelioErrorEvent : TelioTypedEvent<TelioError>
    {
    }
}
