using System.Text.RegularExpressions;

namespace BrareVan.Communication.Ipc.Discovery.Internal;

/// <summary>Matches whole names against a glob: '*' any run of characters, '?' one character; case-insensitive.</summary>
internal class GlobFormatMatcher
{
    private readonly Regex _regex;

    public GlobFormatMatcher(string pattern)
    {
        _regex = new Regex("^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    }

    public bool IsMatch(string text) => _regex.IsMatch(text);
}
