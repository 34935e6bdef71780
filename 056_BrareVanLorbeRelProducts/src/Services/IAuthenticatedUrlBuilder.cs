/*
 * Contract that asynchronously turns a URL string into another string.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Products.Services;

internal interface IAuthenticatedUrlBuilder
{
    Task<string> Build(string url);
}
