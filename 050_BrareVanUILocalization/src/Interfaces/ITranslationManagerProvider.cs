/*
 * Supplies a TranslationManager; GetSingletonManager accepts one to replace the shared instance.
 */
namespace BrareVan.UI.Localization.Interfaces;

public interface ITranslationManagerProvider
{
    TranslationManager Get();
}
