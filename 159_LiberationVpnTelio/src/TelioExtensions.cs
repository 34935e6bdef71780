using System.Text.Json;

namespace Liberation.Vpn.Telio;

/// <summary>
/// Converts between model types that share no common base by round-tripping them through JSON.
/// </summary>
public static class TelioExtensions
{
    public static T ConvertViaTextJson<T>(this object instance)
    {
        // Here we provide a way to convert model types without relating them with common type.
        var text = JsonSerializer.Serialize(instance);
        return JsonSerializer.Deserialize<T>(text);
    }
}
