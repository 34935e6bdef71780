namespace BrareVan.BrazeWrapper.Models.Converters
{
    using System;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using BrareVan.BrazeWrapper.Models.Types;

    /// <summary>
    /// Provides methods for conversion of types to and from JSON for Braze SDK ContentCardType.
    /// </summary>
    internal class ContentCardTypeConverter : JsonConverter<ContentCardType>
    {
        /// <inheritdoc/>
        public override bool HandleNull => true;

        /// <inheritdoc/>
        public override ContentCardType Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
            => ContentCardType.FromString(reader.GetString() ?? string.Empty);

        /// <inheritdoc/>
        public override void Write(
            Utf8JsonWriter writer,
            ContentCardType value,
            JsonSerializerOptions options)
            => writer.WriteStringValue(value);
    }
}
