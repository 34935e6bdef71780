/*
 * Reports whether a network connection is currently available.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline;
internal interface IInternetOptionsWrapper
{
    bool IsNetworkAvailable();
}
