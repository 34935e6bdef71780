namespace BrareVan.BrazeWrapper.Models.Converters
{
    using System;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using BrareVan.BrazeWrapper.Models.Types;

    /// <summary>
    /// Provides methods for conversion of types to and from JSON for Braze SDK InAppMessageTemplateType.
    /// </summary>
    internal class InAppMessageTemplateTypeConverter : JsonConverter<InAppMessageTemplateType>
    {
        /// <inheritdoc/>
        public override bool HandleNull => true;

        /// <inheritdoc/>
        public override InAppMessageTemplateType Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
            => InAppMessageTemplateType.FromString(reader.GetString() ?? string.Empty);

        /// <inheritdoc/>
        public override void Write(
            Utf8JsonWriter writer,
            InAppMessageTemplateType value,
            JsonSerializerOptions options)
            => writer.WriteStringValue(value);
    }
}
