namespace BrareVan.LorbeRel.Security.UI.BillingInformation;

/// <summary>Where a billing alert link was opened from; picks the campaign prefix.</summary>
public enum BillingAlertViewContext
{
    Home,
    Settings
}
