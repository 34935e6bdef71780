/*
 * Reports the version of the referenced contracts assembly as text, or an empty string when no
 * referenced assembly matches.
 */
using System.Linq;
using System.Reflection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal class ThreatProtectionAssemblyVersionGetter : IThreatProtectionAssemblyVersionGetter
{
    public string GetAssemblyVersion()
    {
        return Assembly.GetExecutingAssembly().GetReferencedAssemblies()
            .FirstOrDefault(x => x.FullName.Contains("BrareVan.ThreatProtection.Contracts"))?.Version?.ToString() ?? string.Empty;
    }
}
