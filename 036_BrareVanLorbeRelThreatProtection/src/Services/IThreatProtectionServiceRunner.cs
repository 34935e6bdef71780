using System;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;
using LorbeRel.Core.Interfaces.Resiliency;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

public interface IThreatProtectionServiceRunner
{
    bool IsRunningOrPending();
    ServiceControllerStatus ServiceState();
    Task StartService(string version = "");
    Task StopService();
    Task StopWithoutWaiting();
}
