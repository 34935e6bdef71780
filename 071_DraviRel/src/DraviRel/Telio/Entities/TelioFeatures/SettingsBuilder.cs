/*
 * Fluent builder that collects named settings into a dictionary and skips null values, so only the
 * options that were supplied are emitted. Both Add overloads forward to AddValue; the struct
 * overload unwraps the nullable first.
 */
using System.Collections.Generic;

namespace DraviRel.Telio.Entities.TelioFeatures
{
    public class SettingsBuilder
    {
        private readonly Dictionary<string, object> _values = new();

        public static SettingsBuilder New() => new();

        public SettingsBuilder Add<T>(string key, T? value) where T : struct
        {
            if (value != null)
            {
                AddValue(key, value.Value);
            }

            return this;
        }

        public SettingsBuilder Add<T>(string key, T? value) where T : class
        {
            if (value != null)
            {
                AddValue(key, value);
            }

            return this;
        }

        public SettingsBuilder AddValue<T>(string key, T value)
        {
            // Indexer assignment means a repeated key replaces the earlier value instead of
            // throwing.
            _values[key] = value!;
            return this;
        }

        public Dictionary<string, object> Values => _values;
    }
}
