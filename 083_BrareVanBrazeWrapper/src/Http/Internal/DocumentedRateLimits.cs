/*
 * Defines the built-in rate limits used until server limits are applied: a default bucket of 30
 * tokens plus overrides for three endpoint keys. RequestLifetimeTracker reads RefillRate as
 * seconds per token, so the default bucket regains one token every 30 seconds and banners/sync one
 * every 180.
 */
using BrareVan.BrazeWrapper.Models.Responses.Data;
using System;
using System.Collections.Generic;

namespace BrareVan.BrazeWrapper.Http.Internal;

internal static class DocumentedRateLimits
{
    /// <summary>
    /// Keys are compared ordinally and must match endpoint paths after the slashes are trimmed and
    /// the api/v3/ prefix is removed.
    /// </summary>
    public static GlobalRateLimitConfig Default { get; } = new GlobalRateLimitConfig()
    {
        IsEnabled = true,
        Capacity = 30,
        RefillRate = 30,
        EndpointOverrides = new Dictionary<string, RateLimitData>(StringComparer.Ordinal)
        {
            // https://www.braze.com/docs/api/endpoints/export/sdk_endpoints/get_banners/
            ["banners/sync"] = new()
            {
                Capacity = 5,
                RefillRate = 180,
            },
            // https://www.braze.com/docs/api/endpoints/export/sdk_endpoints/get_content_cards/
            ["content_cards/sync"] = new()
            {
                Capacity = 5,
                RefillRate = 180,
            },
            // https://www.braze.com/docs/api/endpoints/user_data/post_user_redelivery/
            ["push/redeliver"] = new()
            {
                Capacity = 1,
                RefillRate = 180,
            },
        },
    };
}
