/*
 * Gives the start or end phase of a setup install event, written to JSON as "start" or "end"
 * through the EnumMember values.
 */
using System.Net.Http;
using System.Text.Json;
namespace MooseBridaLiaLite {
          [System.Text.Json.Serialization.JsonConverter(typeof(System.Text.Json.Serialization.JsonStringEnumMemberConverter))]
          public enum BridaLiaLiteEventPhase
          {
              [System.Runtime.Serialization.EnumMember(Value = @"end")]
              End,
              [System.Runtime.Serialization.EnumMember(Value = @"start")]
              Start,
          };
}
