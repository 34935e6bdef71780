using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;
using LorbeRel.Core;
using Polly;
using Polly.Retry;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

public interface IThreatProtectionWfpProxyClient
{
    Task DisableThreatProtectionWfpRule();
    Task DisableThreatProtectionLayers();
    Task EnableThreatProtectionWfpRule();
    Task<bool> EnableThreatProtectionLayers();
    Task<bool> IsServiceRunning();
}
