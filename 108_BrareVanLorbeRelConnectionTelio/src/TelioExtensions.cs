/*
 * Converts an object to type T by serializing it to JSON and then deserializing that JSON.
 */
using System.Text.Json;

namespace BrareVan.LorbeRel.Connection.Telio;

public static class TelioExtensions
{
    public static T ConvertViaTextJson<T>(this object instance)
    {
        var jsonString = JsonSerializer.Serialize(instance);
        return JsonSerializer.Deserialize<T>(jsonString);
    }
}
