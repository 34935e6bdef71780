using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.FileProtection;
using LorbeRel.Shared;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Server;

public interface IFileProtectionEventsIpc
{
    Task Send(FileActivityEventDto activityEvent);
}
