using LorbeRel.Core.Models.UpSell;

namespace LorbeRel.Core.Interfaces.Upsell;

public interface IUpsellInviteApiClient
{
    Task<UpSellEmailInviteResult> SendUpSellEmailInvite(string email, CancellationToken cancellationToken);
}
