namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// Options bound from the "ExceptionsReporting" feature config; the service binds it and reads none of its values.
/// </summary>
public class ExceptionsReportingFeatureConfig
{
}
