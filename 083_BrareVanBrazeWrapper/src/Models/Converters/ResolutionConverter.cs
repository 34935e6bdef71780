/*
 * Converts a Resolution to and from a JSON string of width, 'x', height, so "1920x1080" maps to
 * Width 1920 and Height 1080; reading falls back to 0 by 0 on null or malformed text.
 */
namespace BrareVan.BrazeWrapper.Models.Converters
{
    using System;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Provides methods for conversion of types to and from JSON for Resolution type.
    /// </summary>
    internal class ResolutionConverter : JsonConverter<Types.Resolution>
    {
        /// <summary>
        /// Matching is case-sensitive, so "1920X1080" does not split.
        /// </summary>
        private const char Separator = 'x';

        /// <inheritdoc/>
        public override Types.Resolution Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            // At most two parts, so "2x3x4" leaves "3x4" to fail parsing; trimming lets " 1920 x
            // 1080 " parse.
            var parts = (reader.GetString() ?? string.Empty)
                .Split(Separator, 2, StringSplitOptions.TrimEntries);

            return parts.Length < 2 || !int.TryParse(parts[0], out var x)
                || !int.TryParse(parts[1], out var y)
                ? new Types.Resolution { Width = 0, Height = 0 }
                : new Types.Resolution { Width = x, Height = y };
        }

        /// <inheritdoc/>
        public override void Write(
            Utf8JsonWriter writer,
            Types.Resolution value,
            JsonSerializerOptions options)
            => writer.WriteStringValue($"{value.Width}{Separator}{value.Height}");
    }
}
