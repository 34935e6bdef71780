/*
 * Contract that synchronously maps a URL string to its localized form.
 */
namespace BrareVan.LorbeRel.Products.Services;

internal interface ILocalizedUrlProvider
{
    string Localize(string url);
}
