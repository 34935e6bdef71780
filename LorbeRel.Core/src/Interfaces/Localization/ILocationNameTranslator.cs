namespace LorbeRel.Core.Interfaces.Localization;

public interface ILocationNameTranslator
{
    string City(string cityCode, string cityName);

    string Country(string countryCode, string countryName);
}
