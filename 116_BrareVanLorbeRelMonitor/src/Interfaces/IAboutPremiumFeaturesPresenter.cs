/*
 * An asynchronous attempt to show the premium features presenter, returning a boolean outcome.
 */
#nullable enable

using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Monitor.Interfaces;

internal interface IAboutPremiumFeaturesPresenter
{
    Task<bool> TryShow();
}
