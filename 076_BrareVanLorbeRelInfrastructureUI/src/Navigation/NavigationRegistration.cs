/*
 * Pairs a zone id with the options it registered. Matching is delegated to the URI's host
 * comparison.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

internal readonly struct NavigationRegistration
{
    private readonly NavigationOptions _options;

    internal readonly string ZoneId;

    public NavigationRegistration(string zoneId, in NavigationOptions options)
    {
        _options = options;
        ZoneId = zoneId;
    }

    public bool IsMatch(in NavigationUri uri) => _options.Uri.IsMatch(uri);
}
