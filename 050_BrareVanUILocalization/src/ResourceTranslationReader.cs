using System.Resources;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Resources.Properties;

namespace BrareVan.UI.Localization;

/// <summary>
/// Reads the string table of LorbeRel.Resources (Translations.resx, keys as in TranslationKeys)
/// in the current app culture. Unknown keys give null, so the next reader is asked.
/// </summary>
public class ResourceTranslationReader(ResourceManager resourceManager) : ITranslationReader
{
    public ResourceTranslationReader() : this(Translations.ResourceManager)
    {
    }

    public string? Translate(string key)
        => resourceManager.GetString(key, AppCultureProvider.Culture);
}
