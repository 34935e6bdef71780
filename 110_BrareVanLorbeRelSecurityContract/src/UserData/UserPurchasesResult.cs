using System;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Purchases;

namespace BrareVan.LorbeRel.Security.Contracts.UserData;

/// <summary>
/// Result of querying the user's purchases.
/// </summary>
public class UserPurchasesResult
{
    /// <summary>
    /// Never null by default; Failed and NotReady leave it empty.
    /// </summary>
    public Purchase[] Purchases { get; init; } = [];

    /// <summary>
    /// Only Ready sets this true, so false alone does not tell a failure from a pending result;
    /// check ShouldRetry.
    /// </summary>
    public bool IsReady { get; init; }

    /// <summary>
    /// When the data is not yet ready, how long the client should wait before retrying.
    /// Zero if no retry is needed.
    /// </summary>
    public TimeSpan RetryAfter { get; init; }

    /// <summary>
    /// Whether the client should retry fetching data later.
    /// </summary>
    public bool ShouldRetry => RetryAfter > TimeSpan.Zero;

    public static UserPurchasesResult Ready(
        Purchase[] purchases
    )
    {
        return new UserPurchasesResult
        {
            Purchases = purchases,
            IsReady = true
        };
    }

    /// <summary>
    /// A null or zero delay gives a result that looks the same as Failed.
    /// </summary>
    public static UserPurchasesResult NotReady(
        TimeSpan? retryAfter
    )
    {
        return new UserPurchasesResult
        {
            RetryAfter = retryAfter ?? TimeSpan.Zero
        };
    }

    public static UserPurchasesResult Failed()
    {
        return new UserPurchasesResult();
    }
}
