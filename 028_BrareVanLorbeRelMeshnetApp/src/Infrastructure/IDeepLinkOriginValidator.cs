/*
 * Async contract for adding a signature to a query and checking one.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure;

internal interface IDeepLinkOriginValidator
{
    Task<string> AddSignature(string query);
    Task<bool> ValidateSignature(string query);
}
