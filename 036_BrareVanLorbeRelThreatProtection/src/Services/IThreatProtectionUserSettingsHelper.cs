using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.WebProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.Communication.Pipes.PubSub;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

public interface IThreatProtectionUserSettingsHelper
{
    bool IsThreatProtectionEnabled();
    bool IsAnyThreatProtectionFeatureToggled();
    bool IsWebProtectionEnabled();
    void Dispose();
}
