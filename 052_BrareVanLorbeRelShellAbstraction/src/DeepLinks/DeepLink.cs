using System.Collections.Specialized;
using System.Web;

namespace BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;

/// <summary>
/// Parses a deep link URI and provides access to its action and parameters.
/// </summary>
/// <param name="uri"> The URI to parse. </param>
public class DeepLink(Uri uri)
{
    /// <summary>
    /// Parsed once from the constructor argument, so later assigning Uri does not change what
    /// GetParameters returns.
    /// </summary>
    private readonly NameValueCollection _parameters = HttpUtility.ParseQueryString(uri.Query);

    /// <summary>
    /// Uri of the deep link.
    /// </summary>
    public Uri Uri { get; set; } = uri;

    /// <summary>
    /// Gets the action.
    /// </summary>
    public string? Action => Uri.Authority;

    /// <summary>
    /// Gets the parameters for the provided <paramref name="key"/>.
    /// </summary>
    /// <param name="key"> The key. </param>
    public string[] GetParameters(string key)
    {
        // Returns an empty array instead of null for a missing key; a repeated key such as
        // ?a=1&a=2 gives both values.
        return _parameters.GetValues(key) ?? [];
    }

    /// <summary>
    /// Gets the first parameter for the provided <paramref name="key"/>.
    /// </summary>
    /// <param name="key"> The key. </param>
    /// <returns>First parameter or null if no parameters are available.</returns>
    public string GetFirstParameter(string key)
    {
        // Returns null when the key is absent.
        return GetParameters(key).FirstOrDefault();
    }
}
