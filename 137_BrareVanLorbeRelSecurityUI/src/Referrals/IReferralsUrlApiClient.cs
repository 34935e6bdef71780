using BrareVan.LorbeRel.Common.Results;

namespace BrareVan.LorbeRel.Security.UI.Referrals;

public interface IReferralsUrlApiClient
{
    Task<Result<ReferAFriendUrl>> GetReferAFriendLink();
}
