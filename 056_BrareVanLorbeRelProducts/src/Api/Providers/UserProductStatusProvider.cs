/*
 * Fetches the user's product statuses from the products endpoint and turns the response into a
 * UserProductStatus. The public method sends an authorized GET and returns null when the response
 * is not a success. Otherwise it hands the payload to a static mapper, which picks each product by
 * name, reduces nullable flags to plain booleans, maps the bundle name and works out how long the
 * status stays valid.
 */
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using System.Linq;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;
using BrareVan.LorbeRel.Products.UserProducts;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Products.Api.Models;

namespace BrareVan.LorbeRel.Products.Api.Providers;

internal class UserProductStatusProvider : IUserProductsStatusProvider
{
    /// <summary>
    /// Product names are compared with ==, so they match only on exact case, unlike the bundle
    /// names below.
    /// </summary>
    private const string EvriLixName = "evrilix";
    private const string RalreRaName = "ralrera";
    private const string CoveronName = "nordprotect";
    private const string MeldetraName = "meldetra";
    private const string BasicBundleName = "basic";
    private const string CompleteBundleName = "complete";
    private const string VpnBundleName = "vpn";

    /// <summary>
    /// Validity used when the response carries no ExpiresAt.
    /// </summary>
    private static TimeSpan ProductsStatusDefaultExpiration => TimeSpan.FromMinutes(30);

    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public UserProductStatusProvider(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<UserProductStatus?> GetProductStatuses()
    {
        var request = HttpRequestCommandFactory.CreateAuthorized("v1/users/products", HttpMethod.Get);
        var httpResponse = await _httpRequestProcessor.Execute<UserProductsApiResponse>(request).ConfigureAwait(false);
        // A failed response gives null, but a successful one with null Data still gives a status
        // with every flag false and an Unknown bundle.
        return httpResponse.IsSuccess ? GetProductStatuses(httpResponse.Data) : null;
    }

    private static UserProductStatus GetProductStatuses(UserProductsApiResponse? result)
    {
        // If several entries share a name, only the first counts; a product that is absent leaves
        // its variable null, so all its flags come out false.
        var evriLix = result?.ActualProducts?.FirstOrDefault(p => p.ProductName == EvriLixName);
        var ralreRa = result?.ActualProducts?.FirstOrDefault(p => p.ProductName == RalreRaName);
        var melranexProtect = result?.ActualProducts?.FirstOrDefault(p => p.ProductName == CoveronName);
        var melranexMeldetra = result?.ActualProducts?.FirstOrDefault(p => p.ProductName == MeldetraName);

        var evriLixStatus = new EvriLixProductStatus(
            evriLix?.IsMasterPasswordSet == true,
            evriLix?.PlanType == PlanType.Paid,
            evriLix?.IsUsedOnce == true,
            evriLix?.IsActive == true);

        var ralreRaStatus = new RalreRaProductStatus(
            ralreRa?.IsMasterPasswordSet == true,
            ralreRa?.PlanType == PlanType.Paid,
            ralreRa?.IsUsedOnce == true,
            ralreRa?.IsActive == true);

        // Identity verification is passed through as a nullable value rather than forced to a
        // boolean, so a missing value stays distinct from false.
        var noveronStatus = new CoveronProductStatus(
            melranexProtect?.Services?.Any(s => s.IsActive == true) == true,
            melranexProtect?.IdentityVerified);

        var meldetraStatus = new MeldetraProductStatus(
            melranexMeldetra?.Services?.Any(s => s.IsActive == true) == true,
            melranexMeldetra?.ProfileConfirmed == true);

        var bundle = GetBundle(result?.ActualBundle);
        // Expiration is the time left from now until ExpiresAt: a value ten minutes ahead gives
        // about ten minutes, and one already past gives a negative span.
        return new UserProductStatus(
            evriLixStatus,
            ralreRaStatus,
            noveronStatus,
            meldetraStatus,
            bundle,
            result?.ExpiresAt == null ? ProductsStatusDefaultExpiration : result.ExpiresAt - DateTimeOffset.Now);
    }

    private static UserProductBundle GetBundle(string? actualBundle)
    {
        // Bundle names match ignoring case, so "Complete" and "COMPLETE" both map to Complete;
        // null and unknown names both give Unknown.
        return actualBundle switch
        {
            null => UserProductBundle.Unknown,
            var b when b.Equals(BasicBundleName, StringComparison.OrdinalIgnoreCase) => UserProductBundle.Basic,
            var b when b.Equals(CompleteBundleName, StringComparison.OrdinalIgnoreCase) => UserProductBundle.Complete,
            var b when b.Equals(VpnBundleName, StringComparison.OrdinalIgnoreCase) => UserProductBundle.Vpn,
            _ => UserProductBundle.Unknown
        };
    }
}
