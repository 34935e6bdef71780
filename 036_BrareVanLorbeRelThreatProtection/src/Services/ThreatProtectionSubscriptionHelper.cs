/*
 * Reads the current user context and reports whether the user has a valid Threat Protection
 * subscription but no valid VPN subscription.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.UserData;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal class ThreatProtectionSubscriptionHelper : IThreatProtectionSubscriptionHelper
{
    private readonly IUserContextProvider _userContextProvider;

    public ThreatProtectionSubscriptionHelper(IUserContextProvider userContextProvider)
    {
        _userContextProvider = userContextProvider;
    }

    public async Task<bool> IsTPOnlySubscription()
    {
        var context = await _userContextProvider.GetContext().ConfigureAwait(false);
        // A user holding both subscriptions gets false, as does a user holding neither.
        return context.HasValidThreatProtectionSubscription && !context.HasValidVpnSubscription;
    }
}
