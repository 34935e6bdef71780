/*
 * One synchronous boolean check, named for availability in the user's country.
 */
namespace BrareVan.LorbeRel.Products.Api.Interfaces;

public interface IMeldetraLocationChecker
{
    bool IsAvailableInUserCountry();
}
