/*
 * Asynchronously opens a URL string with TrustPass, either as given or localized first.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Monitor.Interfaces;
#nullable enable

internal interface ILocalizedUrlWithTrustPassLauncher
{
    Task OpenUrlWithTrustPass(string url);

    Task OpenLocalizedUrlWithTrustPass(string url);
}
