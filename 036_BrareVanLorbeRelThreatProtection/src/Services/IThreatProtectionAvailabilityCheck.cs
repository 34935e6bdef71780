using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Common;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.UserData;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions;

public interface IThreatProtectionAvailabilityCheck
{
    Task<bool> IsMenuVisible(CancellationToken ct = default);
    Task<bool> IsAvailable(CancellationToken ct = default);
    Task<bool> IsSubscriptionExpired();
    Task<bool> HasValidSubscription();
    Task<bool> HasValidVpnSubscription();
    Task<bool> IsDeprecated(CancellationToken ct = default);
    Task<bool> IsDisabledOrDeprecated(CancellationToken ct = default);
    Task<bool> IsServiceAvailable();
}
