namespace BrareVan.BrazeWrapper.Models.Converters
{
    using System;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Provides methods for conversion of types to and from JSON for time in milliseconds.
    /// </summary>
    internal class MilliSecondsToTimeSpanConverter : JsonConverter<TimeSpan>
    {
        /// <inheritdoc/>
        public override TimeSpan Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
            => reader.TryGetInt64(out var value)
                ? TimeSpan.FromMilliseconds(value)
                : TimeSpan.Zero;

        /// <inheritdoc/>
        public override void Write(
            Utf8JsonWriter writer,
            TimeSpan value,
            JsonSerializerOptions options)
            => writer.WriteNumberValue((long)value.TotalMilliseconds);
    }
}
