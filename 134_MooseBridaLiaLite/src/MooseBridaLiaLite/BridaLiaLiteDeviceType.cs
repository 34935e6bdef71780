/*
 * Lists the device kinds a caller can store under the device.type context path. The converter
 * attribute uses the EnumMember values, so each member is written as its lowercase string, for
 * example Tv as "tv".
 */
using System.Net.Http;
using System.Text.Json;
namespace MooseBridaLiaLite {
          [System.Text.Json.Serialization.JsonConverter(typeof(System.Text.Json.Serialization.JsonStringEnumMemberConverter))]
          public enum BridaLiaLiteDeviceType
          {
              [System.Runtime.Serialization.EnumMember(Value = @"desktop")]
              Desktop,
              [System.Runtime.Serialization.EnumMember(Value = @"mobile")]
              Mobile,
              [System.Runtime.Serialization.EnumMember(Value = @"server")]
              Server,
              [System.Runtime.Serialization.EnumMember(Value = @"tv")]
              Tv,
              [System.Runtime.Serialization.EnumMember(Value = @"undefined")]
              Undefined,
          };
}
