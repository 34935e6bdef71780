/*
 * An empty record used as a query for the current token.
 */
using BrareVan.LorbeRel.Security.Contracts;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Queries
{
    public sealed record GetCurrentToken();
}
