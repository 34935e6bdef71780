/*
 * Forwards application focus changes to the promotion refresher, acting only when the window gains
 * focus; losing focus is ignored.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.Shell;

namespace BrareVan.LorbeRel.Products.Services;

internal class PromotionFocusRefreshHandler : IUiEventHandler<ApplicationFocusChangedMessage>
{
    private readonly IPromotionFocusRefresher _refresher;

    public PromotionFocusRefreshHandler(IPromotionFocusRefresher refresher)
    {
        _refresher = refresher;
    }

    public async Task Handle(ApplicationFocusChangedMessage notification, CancellationToken cancellationToken)
    {
        if (notification.IsFocused)
        {
            // The refresher decides whether a refresh is due, so a focus event may end without
            // fetching anything.
            await _refresher.RefreshOnFocus(cancellationToken);
        }
    }
}
