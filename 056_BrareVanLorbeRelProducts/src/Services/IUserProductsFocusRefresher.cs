namespace BrareVan.LorbeRel.Products.Services;

/// <summary>
/// Refreshes the user's product statuses when the app gains focus, if a refresh was asked for.
/// </summary>
internal interface IUserProductsFocusRefresher
{
    void ScheduleRefreshOnNextFocus();

    Task RefreshOnFocus(CancellationToken cancellationToken);
}
