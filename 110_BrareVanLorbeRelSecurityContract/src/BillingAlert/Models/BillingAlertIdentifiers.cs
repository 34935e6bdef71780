/*
 * String identifiers for billing alerts; because they are const, their values are compiled into
 * each calling assembly, so changing one needs its callers rebuilt.
 */
namespace BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models
{
    public static class BillingAlertIdentifiers
    {
        public const string PaymentError = "billing_critical_payment_error";
        public const string ServiceExpiringSoon = "service_expiring_soon";
        public const string BillingInformationExpired = "billing_information_expired";
        public const string RecurringDisabled = "recurring_disabled";
    }
}
