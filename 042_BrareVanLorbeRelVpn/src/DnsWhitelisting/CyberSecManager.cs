using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Vpn.DnsWhitelisting;

/// <summary>
/// Whether CyberSec (the DNS filtering of Threat Protection) is on, as the Threat Protection
/// service last pushed it; off until it does.
/// </summary>
public class CyberSecManager : ICyberSecManager
{
    public CyberSecManager(IEventTarget events) => events.Subscribe<CyberSecStatePushed>(state =>
    {
        IsEnabled = state.CyberSecEnabled;
        return Task.CompletedTask;
    });

    public bool IsEnabled { get; private set; }
}
