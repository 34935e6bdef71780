using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.Security.Contracts.Mqtt;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Events;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

public interface IThreatProtectionFeature
{
    ThreatProtectionServiceState ServiceState { get; }
    Task<bool> IdempotentStart();
    Task IdempotentStop();
    Task Handle(ThreatProtectionServiceStatusChanged notification, CancellationToken cancellationToken);
    Task Handle(ThreatProtectionSetGrpcChannelStatusRequest e, CancellationToken ct);
}
