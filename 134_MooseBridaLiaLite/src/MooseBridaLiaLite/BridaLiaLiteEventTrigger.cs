/*
 * Says whether the app or the user triggered a setup install event; members are written as "app"
 * and "user" through their EnumMember values.
 */
using System.Net.Http;
using System.Text.Json;
namespace MooseBridaLiaLite {
          [System.Text.Json.Serialization.JsonConverter(typeof(System.Text.Json.Serialization.JsonStringEnumMemberConverter))]
          public enum BridaLiaLiteEventTrigger
          {
              [System.Runtime.Serialization.EnumMember(Value = @"app")]
              App,
              [System.Runtime.Serialization.EnumMember(Value = @"user")]
              User,
          };
}
