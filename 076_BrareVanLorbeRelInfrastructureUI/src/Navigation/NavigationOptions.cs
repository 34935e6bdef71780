/*
 * Wraps the URI that a zone registers for. The implicit conversion lets a plain NavigationUri be
 * passed wherever options are expected.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

public readonly struct NavigationOptions
{
    public readonly NavigationUri Uri;

    public NavigationOptions(in NavigationUri uri)
    {
        Uri = uri;
    }

    public static implicit operator NavigationOptions(in NavigationUri uri) =>
        new(uri);
}
