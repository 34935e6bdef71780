using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Interfaces.Localization;

namespace LorbeRel.Application.UIServices.Localization;

/// <summary>
/// Location names in the app's language: the string table's "Country_{code}" and "City_{code}"
/// entries, or the server list's name where the table has none.
/// </summary>
public class LocationNameTranslator : ILocationNameTranslator
{
    public string City(string cityCode, string cityName) => Translate($"City_{cityCode}", cityName);

    public string Country(string countryCode, string countryName) => Translate($"Country_{countryCode}", countryName);

    /// <summary> The translation manager marks a key that no reader knows as "!key!". </summary>
    private static string Translate(string key, string name)
    {
        var value = key.GetValue();
        return value == $"!{key}!" ? name : value;
    }
}
