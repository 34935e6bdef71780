using System;
using System.Text.Json;

namespace BrareVan.MelranexDrop.Core {
    /// <summary>
    /// Json extensions.
    /// </summary>
    public static class ExtensionsJson {
        /// <summary>
        /// Helper to convert to json.
        /// </summary>
        /// <param name="inst">Source object.</param>
        /// <returns>Serialized <see langword="string"/></returns>
        public static string ToJson(this object inst) {
            return JsonSerializer.Serialize(inst);
        }

        public static string ToJsonFormatted(this object inst) {
            return JsonSerializer.Serialize(inst, new JsonSerializerOptions { WriteIndented = true });
        }

        public static T FromJson<T>(this string jsonStr) {
            return JsonSerializer.Deserialize<T>(jsonStr)
                ?? throw new ArgumentException("JSON is not well formatted: " + jsonStr, nameof(jsonStr));
        }
    }
}
