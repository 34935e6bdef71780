/*
 * Replaces every known user profile path in text with a fixed placeholder. The string overload
 * returns an empty string for null, empty or whitespace input.
 */
using System.Text;

namespace BrareVan.Infrastructure.Logging.Sanitization;

internal class UserNameSanitizer : ITextSanitizer
{
    private const string SanitizedPath = "\\%UserProfile%\\";

    public void Sanitize(StringBuilder sb)
    {
        foreach (var userProfilePath in UserProfilePathProvider.GetPaths())
        {
            // Paths are replaced in the order the provider returns them, and StringBuilder.Replace
            // matches case-sensitively.
            sb.Replace(userProfilePath, SanitizedPath);
        }
    }

    public string Sanitize(string rawValue)
    {
        if (string.IsNullOrWhiteSpace(rawValue))
        {
            return string.Empty;
        }

        var sb = new StringBuilder(rawValue);
        Sanitize(sb);

        return sb.ToString();
    }
}
