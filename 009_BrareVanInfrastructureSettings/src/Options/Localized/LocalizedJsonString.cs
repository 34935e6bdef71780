using System.Globalization;
using System.Text.Json;

namespace BrareVan.Infrastructure.Settings.Options.Localized;

/// <summary>
/// A text with one value per culture.
/// </summary>
public interface ILocalizedString
{
    string? GetValue(CultureInfo culture);

    string? GetCurrent() => GetValue(CultureInfo.CurrentUICulture);
}

/// <summary>
/// Per-culture values bound from configuration, keyed by culture name ("de-DE"), language ("de") or "en".
/// </summary>
public class LocalizedString : Dictionary<string, string>, ILocalizedString
{
    public LocalizedString()
        : base(StringComparer.OrdinalIgnoreCase)
    {
    }

    public string? GetValue(CultureInfo culture) => LocalizedValues.Find(this, culture);

    public string? GetCurrent() => GetValue(CultureInfo.CurrentUICulture);
}

/// <summary>
/// Per-culture values held as a JSON object text, e.g. {"en":"https://a","de":"https://b"}; a text
/// that is not a JSON object is the value for every culture.
/// </summary>
public class LocalizedJsonString : ILocalizedString
{
    private readonly string _json;

    public LocalizedJsonString(string json) => _json = json;

    public string? GetValue(CultureInfo culture)
    {
        if (!_json.TrimStart().StartsWith('{'))
        {
            return _json;
        }

        try
        {
            var values = JsonSerializer.Deserialize<Dictionary<string, string>>(_json);
            return values is null ? null : LocalizedValues.Find(new Dictionary<string, string>(values, StringComparer.OrdinalIgnoreCase), culture);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    public string? GetCurrent() => GetValue(CultureInfo.CurrentUICulture);

    public override string ToString() => _json;
}

internal static class LocalizedValues
{
    public static string? Find(IReadOnlyDictionary<string, string> values, CultureInfo culture) =>
        values.GetValueOrDefault(culture.Name)
        ?? values.GetValueOrDefault(culture.TwoLetterISOLanguageName)
        ?? values.GetValueOrDefault("en");
}
