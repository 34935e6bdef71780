/*
 * An exception for a throttled token renewal that also reports the earliest time another renewal
 * may be tried.
 */
using System;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Exceptions;

public class TokenRenewalThrottledException : TokenRenewalException
{
    public DateTime NextRenewalTime { get; }

    public TokenRenewalThrottledException(string message, DateTime nextRenewalTime) : base(message)
    {
        NextRenewalTime = nextRenewalTime;
    }
}
