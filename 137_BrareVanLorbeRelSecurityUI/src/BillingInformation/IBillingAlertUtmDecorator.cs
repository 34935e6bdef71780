using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;

namespace BrareVan.LorbeRel.Security.UI.BillingInformation;

public interface IBillingAlertUtmDecorator
{
    string AppendUtmTags(string url, AlertType type, BillingAlertViewContext view);
}
