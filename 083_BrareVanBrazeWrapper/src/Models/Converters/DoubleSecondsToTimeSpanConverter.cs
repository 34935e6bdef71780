namespace BrareVan.BrazeWrapper.Models.Converters
{
    using System;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Provides methods for conversion of types to and from JSON for time in seconds.
    /// </summary>
    internal class DoubleSecondsToTimeSpanConverter : JsonConverter<TimeSpan>
    {
        /// <inheritdoc/>
        public override TimeSpan Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            // The success flag is ignored, so a token that is not a number that fits a double
            // leaves value at 0 and reads as a zero duration; fractional seconds are kept.
            reader.TryGetDouble(out var value);

            return TimeSpan.FromSeconds(value);
        }

        /// <inheritdoc/>
        public override void Write(
            Utf8JsonWriter writer,
            TimeSpan value,
            JsonSerializerOptions options)
            => writer.WriteNumberValue(value.TotalSeconds);
    }
}
