/*
 * MediatR request to refresh navigation button text, carrying whichever object sent it.
 */
using MediatR;

namespace BrareVan.TelriRen.Shared.Requests;

public sealed class RefreshNavigationButtonsText : IRequest
{
    public RefreshNavigationButtonsText(object caller)
    {
        Caller = caller;
    }

    public object Caller { get; }
}
