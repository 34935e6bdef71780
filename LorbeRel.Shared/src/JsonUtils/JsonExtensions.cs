using System.Text.Json;

namespace LorbeRel.Shared.JsonUtils;

public static class JsonExtensions
{
    public static string ToJsonText<T>(this T value) => JsonSerializer.Serialize(value);
}
