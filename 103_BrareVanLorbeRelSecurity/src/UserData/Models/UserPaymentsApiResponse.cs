/*
 * Holds the payments returned by the API along with the shared response status fields.
 */
using System;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Payments;

namespace BrareVan.LorbeRel.Security.UserData.Models;

internal class UserPaymentsApiResponse:BaseApiResponse
{
    public PaymentRoot[] Payments { get; set; } = Array.Empty<PaymentRoot>();
}
