/*
 * Reads the user's product list from v1/users/products and reduces it to two fixed-shape status
 * records, one for the evrilix product and one for the ralrera product. It also computes how long
 * the result stays valid. A failed request yields null rather than a status. Once a request
 * succeeds, both records are always built, even if the response has no products.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.UserProduct;
using BrareVan.LorbeRel.Security.Contracts.UserProduct;
using BrareVan.LorbeRel.Security.UserData.Models;

namespace BrareVan.LorbeRel.Security.UserData.Api;

public class UserProductStatusProvider : IUserProductsStatusProvider
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;


    /// <summary>
    /// These names are compared by exact, case-sensitive equality against each product's
    /// product_name.
    /// </summary>
    private const string EvriLixName = "evrilix";
    private const string RalreRaName = "ralrera";

    public UserProductStatusProvider(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    /// <summary>
    /// This thirty-minute lifetime is used only when the response body itself is null.
    /// </summary>
    private static TimeSpan ProductsStatusDefaultExpiration => TimeSpan.FromMinutes(30);

    public async Task<UserProductStatus?> GetProductStatuses()
    {
        var command = HttpRequestCommandFactory.CreateAuthorized("v1/users/products", HttpMethod.Get);
        var result = await _httpRequestProcessor.Execute<UserProductsApiResponse?>(command).ConfigureAwait(false);
        // Callers get null on failure. A successful call with an empty body still gives an
        // all-false status with the default lifetime.
        return result.IsSuccess ? GetProductStatuses(result.Data) : null;
    }

    private static UserProductStatus GetProductStatuses(UserProductsApiResponse? result)
    {
        var evriLixProduct = result?.ActualProducts?
            .FirstOrDefault(p => p.ProductName == EvriLixName);

        var ralreRaProduct = result?.ActualProducts?
            .FirstOrDefault(p => p.ProductName == RalreRaName);

        // Comparing with == true or == Paid turns both a missing product and a null field into
        // false.
        var evriLixStatus = new EvriLixProductStatus(
            evriLixProduct?.IsMasterPasswordSet == true,
            evriLixProduct?.PlanType == PlanType.Paid,
            evriLixProduct?.IsUsedOnce == true,
            evriLixProduct?.IsActive == true);

        var ralreRaStatus = new RalreRaProductStatus(
            ralreRaProduct?.IsMasterPasswordSet == true,
            ralreRaProduct?.PlanType == PlanType.Paid,
            ralreRaProduct?.IsUsedOnce == true,
            ralreRaProduct?.IsActive == true);

        return new UserProductStatus(
            evriLixStatus,
            ralreRaStatus,
            result?.ExpiresAt is null ? ProductsStatusDefaultExpiration : result.ExpiresAt - DateTimeOffset.Now);
    }
}
