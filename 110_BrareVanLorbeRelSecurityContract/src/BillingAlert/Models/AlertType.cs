/*
 * Billing alert kinds; Undefined is first and so is zero, the default, meaning an unset field
 * reads as Undefined rather than None.
 */
namespace BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models
{
    public enum AlertType
    {
        Undefined,
        CreditCardExpired,
        ServiceExpiresSoon,
        BillingInfoExpired,
        RecurringPaymentDisabled,
        CriticalPaymentError,
        Generic,
        None,
        Default,
        Creditcard,
        PaymentFailed,
        BillingFlowCancelled,
        PaymentMethodExpires,
        AutoRenewalInactive
    }
}
