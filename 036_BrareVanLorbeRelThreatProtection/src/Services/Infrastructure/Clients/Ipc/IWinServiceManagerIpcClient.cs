using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;
using ThreatProtection.Contracts.Ipc;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients.Ipc;

public interface IWinServiceManagerIpcClient
{
    Task Stop();
}
