using System.Linq;
using System.Reflection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

public interface IThreatProtectionAssemblyVersionGetter
{
    string GetAssemblyVersion();
}
