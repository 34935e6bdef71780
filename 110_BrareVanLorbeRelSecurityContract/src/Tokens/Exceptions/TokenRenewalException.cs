using System;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Exceptions;

public class TokenRenewalException : Exception
{
    public TokenRenewalException(string message) : base(message)
    {
    }
}
