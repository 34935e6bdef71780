using System.Text.Json;
using System.Text.Json.Serialization;

namespace FeatureConfig.Core.Model.Dto;

public class FeatureConfigDto
{
    public int Version { get; set; }
    public ConfigDto[] Configs { get; set; } = null!;
}

public class ConfigDto
{
    public string Feature { get; set; } = null!;
    public string Type { get; set; } = null!;
    public SettingDto[] Settings { get; set; } = null!;
}

public class SettingDto
{
    /// <summary>
    /// Integers are long, true/false bool, text string; anything else stays a JsonElement.
    /// </summary>
    [JsonConverter(typeof(SettingValueConverter))]
    public object Value { get; set; } = null!;

    public int Weight { get; set; }
    public string? Os { get; set; }
    public string? Architecture { get; set; }
    public string? Channel { get; set; }
    public string? AppVersion { get; set; }
    public object? Additional { get; set; }

    public T? GetAdditional<T>() => Additional is JsonElement element ? element.Deserialize<T>() : default;
}

internal sealed class SettingValueConverter : JsonConverter<object>
{
    public override bool HandleNull => true;

    public override object? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        switch (reader.TokenType)
        {
            case JsonTokenType.True:
            case JsonTokenType.False:
                return reader.GetBoolean();
            case JsonTokenType.String:
                return reader.GetString();
            case JsonTokenType.Number when reader.TryGetInt64(out var number):
                return number;
            default:
                using (var document = JsonDocument.ParseValue(ref reader))
                {
                    return document.RootElement.Clone();
                }
        }
    }

    public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, value?.GetType() ?? typeof(object), options);
}
