namespace BrareVan.UI.Localization;

/// <summary>
/// Markup <c>{Translation Key=lng.key}</c>: the translated key, following language changes.
/// </summary>
public class TranslationExtension : ResourceTranslateExtension
{
    /// <summary>False shows the key itself, untranslated.</summary>
    public bool UseLocalization { get; set; } = true;

    /// <summary>Set on texts shown inside links; the translation is looked up the same way.</summary>
    public bool UseLinkControlString { get; set; }

    public override object ProvideValue(System.IServiceProvider serviceProvider)
        => UseLocalization ? base.ProvideValue(serviceProvider) : Key ?? string.Empty;
}

/// <summary>
/// Markup <c>{Resx Key}</c>: the translated key, following language changes.
/// </summary>
public class ResxExtension : ResourceTranslateExtension
{
    public ResxExtension()
    {
    }

    public ResxExtension(string key)
        => Key = key;
}
