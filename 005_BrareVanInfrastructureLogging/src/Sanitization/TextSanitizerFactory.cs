/*
 * Returns a new UserNameSanitizer on each call to Create.
 */
namespace BrareVan.Infrastructure.Logging.Sanitization;

internal static class TextSanitizerFactory
{
    public static ITextSanitizer Create() => new UserNameSanitizer();
}
