/*
 * Passes focus-gained events to the user products refresher, which updates product status only if
 * a refresh was scheduled; losing focus does nothing.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.Shell;

namespace BrareVan.LorbeRel.Products.Services;

internal class UserProductsFocusRefreshHandler : IUiEventHandler<ApplicationFocusChangedMessage>
{
    private readonly IUserProductsFocusRefresher _refresher;

    public UserProductsFocusRefreshHandler(IUserProductsFocusRefresher refresher)
    {
        _refresher = refresher;
    }

    public async Task Handle(ApplicationFocusChangedMessage notification, CancellationToken cancellationToken)
    {
        if (notification.IsFocused)
        {
            // The cancellation token flows through to the status update.
            await _refresher.RefreshOnFocus(cancellationToken);
        }
    }
}
