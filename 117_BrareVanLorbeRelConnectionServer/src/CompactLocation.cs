namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation;

/// <summary>
/// Location data stored by column. Every string holds one entry per location, in the same order.
/// </summary>
public sealed class CompactLocation
{
    /// <summary>
    /// Pipe separated coordinates
    /// </summary>
    public string Lats { get; set; }

    /// <summary>
    /// Pipe separated coordinates
    /// </summary>
    public string Longs { get; set; }

    /// <summary>
    /// Internal identifiers
    /// </summary>
    public string CountryIds { get; set; }
    
    /// <summary>
    /// Mapped to string tables
    /// </summary>
    public string CountryNames { get; set; }

    /// <summary>
    /// Pipe separated values, not mapped to string tables
    /// </summary>
    public string CountryCodes { get; set; }
    
    /// <summary>
    /// Pipe separated values, not mapped to string tables
    /// </summary>
    public string CityNames { get; set; }
    /// <summary>
    /// Internal identifiers
    /// </summary>
    public string CityIds { get; set; }
    
    /// <summary>
    /// Pipe separated values, not mapped to string tables
    /// </summary>
    public string CityIdentifiers { get; set; }
    /// <summary>
    /// Internal identifiers
    /// </summary>
    public string LocationIds { get; set; }
    
    /// <summary>
    /// Internal identifiers
    /// </summary>
    public string SubdivisionIds { get; set; }
    /// <summary>
    /// Mapped to string tables
    /// </summary>
    public string SubdivisionNames { get; set; }
    /// <summary>
    /// Pipe separated values, not mapped to string tables
    /// </summary>
    public string SubdivisionCodes  { get; set; }
}
