using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;

public interface ITpSettingsStoreReadiness
{
    bool IsReady { get; }

    void WhenReady(string name, Func<Task> action);
}
