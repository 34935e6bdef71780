/*
 * Plain data holder with twelve settable string properties for coordinate, country, city, location
 * and subdivision fields. It has no constructor or logic, so each property stays null until it is
 * assigned.
 */
namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Entities;

public sealed class CompactLocation
{
    public string Lats { get; set; }
    public string Longs { get; set; }
    public string CountryIds { get; set; }
    public string CountryNames { get; set; }
    public string CountryCodes { get; set; }
    public string CityNames { get; set; }
    public string CityIds { get; set; }
    public string CityIdentifiers { get; set; }
    public string LocationIds { get; set; }
    public string SubdivisionIds { get; set; }
    public string SubdivisionNames { get; set; }
    public string SubdivisionCodes { get; set; }
}
