/*
 * Runs a user product status update on the next focus gain after ScheduleRefreshOnNextFocus;
 * unlike promotions, there is no time-based refresh.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Products.UserProducts;

namespace BrareVan.LorbeRel.Products.Services;

internal class UserProductsFocusRefresher : IUserProductsFocusRefresher
{
    private readonly IUserProductStatusChecker _userProductStatusChecker;

    private bool _forcedRefreshPending;

    public UserProductsFocusRefresher(IUserProductStatusChecker userProductStatusChecker)
    {
        _userProductStatusChecker = userProductStatusChecker;
    }

    public void ScheduleRefreshOnNextFocus() => _forcedRefreshPending = true;

    public async Task RefreshOnFocus(CancellationToken cancellationToken)
    {
        if (!_forcedRefreshPending)
        {
            return;
        }

        // Reset before awaiting, so a request scheduled during the update triggers another update
        // on the following focus.
        _forcedRefreshPending = false;
        await _userProductStatusChecker.UpdateUserProductStatus(cancellationToken);
    }
}
