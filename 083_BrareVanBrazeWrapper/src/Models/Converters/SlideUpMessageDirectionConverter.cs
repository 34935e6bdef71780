namespace BrareVan.BrazeWrapper.Models.Converters
{
    using System;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using BrareVan.BrazeWrapper.Models.Types;

    /// <summary>
    /// Provides methods for conversion of types to and from JSON for Braze SDK SlideMessageDirection.
    /// </summary>
    internal class SlideUpMessageDirectionConverter : JsonConverter<SlideMessageDirection>
    {
        /// <inheritdoc/>
        public override bool HandleNull => true;

        /// <inheritdoc/>
        public override SlideMessageDirection Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
            => SlideMessageDirection.FromString(reader.GetString() ?? string.Empty);

        /// <inheritdoc/>
        public override void Write(
            Utf8JsonWriter writer,
            SlideMessageDirection value,
            JsonSerializerOptions options)
            => writer.WriteStringValue(value);
    }
}
