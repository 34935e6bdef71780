/*
 * Maps a given URI to its localized form.
 */
namespace BrareVan.LorbeRel.DarkWebMonitor.Interfaces;

internal interface ILocalizedUrlProvider
{
    Uri Localize(Uri url);
}
