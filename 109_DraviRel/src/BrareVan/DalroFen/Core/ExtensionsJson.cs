/*
 * Serializes any object to a JSON string using default System.Text.Json settings.
 */
using System.Text.Json;

namespace BrareVan.DalroFen.Core;

public static class ExtensionsJson
{
    public static string ToJson(this object inst) => JsonSerializer.Serialize(inst);
}
