using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Payments;

/// <summary>
/// One entry of the user-data API's payments list, wrapping the payment.
/// </summary>
public class PaymentRoot
{
    [JsonPropertyName("payment")]
    public Payment? Payment { get; set; }
}
