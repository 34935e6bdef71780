using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Orders
{
    public class Order
    {
        [JsonPropertyName("id")]
        public int? Id { get; set; }
        [JsonPropertyName("status")]
        public OrderStatus? Status { get; set; }
    }
}
