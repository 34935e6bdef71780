using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;

namespace BrareVan.LorbeRel.Products.PillarTools.ViewModels;

internal sealed class ProtectRalreRaCardViewModel : RalreRaCardViewModel
{
    private readonly ICurrentUser _currentUser;

    /// <summary>
    /// The analytics form depends on the subscription state at the moment it is read.
    /// </summary>
    protected override string AnalyticsFormReference =>
        _currentUser.IsThreatProtectionSubscriptionActive()
            ? AnalyticsConsts.ProtectScreen
            : AnalyticsConsts.ProtectScreenLite;
}
