/*
 * Source of translated text; TranslationManager treats null or whitespace as missing.
 */
namespace BrareVan.UI.Localization.Interfaces
{
    public interface ITranslationReader
    {
        string? Translate(string key);
    }
}
