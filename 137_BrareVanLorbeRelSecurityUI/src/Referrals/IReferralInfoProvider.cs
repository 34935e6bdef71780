using BrareVan.LorbeRel.Common.Results;

namespace BrareVan.LorbeRel.Security.UI.Referrals;

public interface IReferralInfoProvider
{
    Task<Result<ReferAFriendUrl>> GetReferAFriendUrl();
}
