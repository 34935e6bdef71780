/*
 * Contract that asynchronously creates a TrustedPassToken for the current user.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Products.Models;

namespace BrareVan.LorbeRel.Products.Services;

internal interface ITrustPassTokenProvider
{
    Task<TrustedPassToken> CreateCurrentUserTrustPassToken();
}
