namespace BrareVan.BrazeWrapper.Models.Converters
{
    using System;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using BrareVan.BrazeWrapper.Models.Types;

    /// <summary>
    /// Provides methods for conversion of types to and from JSON for Braze SDK TriggerConditionType.
    /// </summary>
    internal class TriggerConditionTypeConverter : JsonConverter<TriggerConditionType>
    {
        /// <inheritdoc/>
        public override bool HandleNull => true;

        /// <inheritdoc/>
        public override TriggerConditionType Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
            => TriggerConditionType.FromString(reader.GetString() ?? string.Empty);

        /// <inheritdoc/>
        public override void Write(
            Utf8JsonWriter writer,
            TriggerConditionType value,
            JsonSerializerOptions options)
            => writer.WriteStringValue(value);
    }
}
