using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;

namespace BrareVan.LorbeRel.Security.UI.BillingInformation;

public interface IBillingAlertService
{
    Task<BillingAlertModel?> GetBillingAlert();

    Task OpenLinkWithTrustPass(string link, AlertType alertType, BillingAlertViewContext view);
}
