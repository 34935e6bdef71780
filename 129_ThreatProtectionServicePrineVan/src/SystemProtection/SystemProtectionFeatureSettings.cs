/*
 * Empty settings type for system protection, with no options.
 */
namespace ThreatProtectionService.PrineVan.SystemProtection;

public class SystemProtectionFeatureSettings
{
}
