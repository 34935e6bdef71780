using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Enums;

namespace BrareVan.LorbeRel.Security.UI.Account.ViewModels;

/// <summary>
/// The signed-in user's subscription state as the account screens show it: New before any VPN
/// subscription was activated, Expired once it ran out, otherwise none.
/// </summary>
public class UserViewModel
{
    public UserViewModel(ICurrentUser currentUser)
    {
        UserType = currentUser.IsNew() ? UserTypes.New
            : currentUser.IsVpnSubscriptionExpired() ? UserTypes.Expired
            : null;
    }

    public UserTypes? UserType { get; }
}
