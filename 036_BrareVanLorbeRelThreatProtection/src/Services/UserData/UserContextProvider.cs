using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.UserSession.Context;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.UserData;

/// <summary>
/// Reads the user's security context from the app's security query; no answer reads as logged
/// out. A subscription is valid until its expiration date and expired after it.
/// </summary>
internal sealed class UserContextProvider(IQuery query) : IUserContextProvider
{
    public async Task<ThreatProtectionUserContext> GetContext()
    {
        var context = await query.Query<GetSecurityContext, SecurityContext>(new GetSecurityContext()).ConfigureAwait(false);
        var threatProtection = Expiration(context, ServiceType.ThreatProtection);
        var now = DateTime.UtcNow;
        return new ThreatProtectionUserContext(
            context?.User.IsLoggedIn ?? false,
            threatProtection > now,
            threatProtection <= now,
            Expiration(context, ServiceType.Vpn) > now);
    }

    private static DateTime? Expiration(SecurityContext? context, ServiceType service) =>
        context?.Subscriptions.FirstOrDefault(s => s.ServiceType == service)?.ExpirationDate;
}
