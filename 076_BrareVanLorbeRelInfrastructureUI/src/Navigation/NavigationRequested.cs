/*
 * Event carrying the requested URI and source. It is published after the target zone's activation
 * event.
 */
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

public readonly struct NavigationRequested : IBaseEvent
{
    public NavigationRequested(in NavigationUri uri, in NavigationSource source)
    {
        Uri = uri;
        Source = source;
    }

    public NavigationUri Uri { get; }
    public NavigationSource Source { get; }
}
