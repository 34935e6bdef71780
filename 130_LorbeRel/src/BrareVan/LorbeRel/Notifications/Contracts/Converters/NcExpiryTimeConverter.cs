using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Notifications.Contracts.Converters;

/// <summary>
/// Reads the expiry as unix seconds or as a date string (UTC); a missing or unreadable expiry
/// never expires.
/// </summary>
internal class NcExpiryTimeConverter : JsonConverter<DateTime>
{
    public override bool HandleNull => true;

    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        reader.TokenType switch
        {
            JsonTokenType.Number when reader.TryGetInt64(out var seconds) => DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime,
            JsonTokenType.String when DateTime.TryParse(reader.GetString(), CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var expiry) => expiry,
            _ => DateTime.MaxValue
        };

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options) =>
        writer.WriteStringValue(value);
}
