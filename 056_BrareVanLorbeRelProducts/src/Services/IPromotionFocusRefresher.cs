namespace BrareVan.LorbeRel.Products.Services;

/// <summary>
/// Refreshes promotions when the app gains focus, if a refresh was asked for or is due.
/// </summary>
internal interface IPromotionFocusRefresher
{
    void ScheduleRefreshOnNextFocus();

    Task RefreshOnFocus(CancellationToken cancellationToken);
}
