using BrareVan.UI.Localization.Extensions;

namespace RalsaFen.Localization;

/// <summary>
/// Which of an enum member's translation keys to take: the order of its Translation attribute.
/// </summary>
public enum TranslationContext
{
    Title,
    Message,
    Yes,
}

public static class TranslationContextExtensions
{
    public static string Translate(this Enum enumValue, TranslationContext context) => enumValue.Translate((int)context);
}
