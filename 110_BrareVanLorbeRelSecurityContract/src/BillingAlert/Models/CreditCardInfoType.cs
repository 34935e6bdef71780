/*
 * Lists the credit-card states a billing alert can report; the default value is Undefined.
 */
namespace BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models
{
    public enum CreditCardInfoType
    {
        Undefined,
        Expired,
        ServiceExpiresSoon
    }
}
