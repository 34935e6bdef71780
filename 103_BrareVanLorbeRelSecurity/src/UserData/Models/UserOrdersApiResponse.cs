/*
 * Holds the orders returned by the API along with the shared response status fields.
 */
using System;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Orders;

namespace BrareVan.LorbeRel.Security.UserData.Models;

internal class UserOrdersApiResponse : BaseApiResponse
{
    public Order[] Orders { get; set; } = Array.Empty<Order>();
}
