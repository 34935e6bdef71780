/*
 * Describes a vulnerable app: name, version, description, fixed version, float severity and icon
 * text.
 */
namespace ThreatProtection.Contracts.VulnerabilityDetection;

public class VulnerableApp
{
    public string Name { get; set; }
    public string Version { get; set; }
    public string Description { get; set; }
    public string FixedVersion { get; set; }
    public float Severity { get; set; }
    public string Icon { get; set; }
}
