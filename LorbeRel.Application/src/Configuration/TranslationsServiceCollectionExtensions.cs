using BrareVan.UI.Localization;
using BrareVan.UI.Localization.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace LorbeRel.Application.Configuration;

public static class TranslationsServiceCollectionExtensions
{
    /// <summary>
    /// 050's translations: the process-wide translation manager reads the app's string table
    /// (LorbeRel.Resources), and its language changes are handed on.
    /// </summary>
    public static IServiceCollection AddTranslations(this IServiceCollection services)
    {
        TranslationManagerProvider.GetSingletonManager().AddReader(new ResourceTranslationReader());
        return services.AddSingleton<ITranslationProvider, TranslationProvider>();
    }
}
