namespace BrareVan.BrazeWrapper.Models.Converters
{
    using System;
    using System.Drawing;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// A colour as its 32-bit ARGB integer.
    /// </summary>
    internal class ColorIntegerConverter : JsonConverter<Color>
    {
        public override Color Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            => Color.FromArgb(reader.TryGetInt32(out var argb) ? argb : unchecked((int)reader.GetUInt32()));

        public override void Write(Utf8JsonWriter writer, Color value, JsonSerializerOptions options)
            => writer.WriteNumberValue(value.ToArgb());
    }
}
