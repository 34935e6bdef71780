namespace LorbeRel.Core.Localization;

public interface ILocalizationProvider
{
    /// <summary>Locale (culture name) of the language the user chose for the app.</summary>
    Task<string> GetUserLocale();
}
