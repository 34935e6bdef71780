/*
 * Refreshes the content cards and shows one given card on the dashboard.
 */
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Internal.ContentCards;

internal interface IBrazeContentCardService
{
    Task RefreshCards(CancellationToken ct);
    Task ShowDashboardCard(ContentCard card, CancellationToken ct);
}
