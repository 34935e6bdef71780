/*
 * How the target server was chosen; CastServerSelectionRule maps each member to the library member
 * of the same name, except None, which becomes null.
 */
namespace BrareVan.FendaTo.BridaLia.Enums;

public enum ServerSelectionRule
{
    None = 1,
    City = 2,
    Country = 3,
    Recommended = 4,
    Region = 5,
    SpecialtyServer = 6,
    SpecificServer = 7,
    SpecialtyServerWithCountry = 8,
    SpecialtyServerWithRegion = 9,
    SpecialtyServerWithSpecificServer = 10,
    SpecificServerInACountry = 11
}
