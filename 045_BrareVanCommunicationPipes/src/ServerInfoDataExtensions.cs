/*
 * Membership tests that map each message category to a fixed set name and check whether a type
 * name appears in that set of a ServerInfoData.
 */
#nullable enable
namespace BrareVan.Communication.Pipes;

using BrareVan.Communication.Pipes.Common;

public static class ServerInfoDataExtensions
{
    public static bool ContainsServableType(this ServerInfoData info, TypeInformation typeInformation)
    {
        // Servable types live in the "call" set; these literals must match the SetName values that
        // providers publish.
        return info.ContainsTypeInSetName("call", typeInformation);
    }
    public static bool ContainsEventType(this ServerInfoData info, TypeInformation typeInformation)
    {
        return info.ContainsTypeInSetName("event", typeInformation);
    }
    public static bool ContainsQueryableType(this ServerInfoData info, TypeInformation typeInformation)
    {
        return info.ContainsTypeInSetName("query", typeInformation);
    }
    public static bool ContainsCommandType(this ServerInfoData info, TypeInformation typeInformation)
    {
        return info.ContainsTypeInSetName("command", typeInformation);
    }
    static bool ContainsTypeInSetName(this ServerInfoData info, string setName, TypeInformation typeInformation)
    {
        // A set name the server never published yields an empty array, so the result is false.
        return info.GetTypesOfSetName(setName).Exists(typeInformation);
    }
}
