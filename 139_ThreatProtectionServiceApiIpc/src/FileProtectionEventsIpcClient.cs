/*
 * Forwards file protection events to another process over a pipe. The constructor gets a caller
 * for the IFileProtectionEventsIpc contract from pipe discovery. Each non-null event is then
 * mapped to its IPC form and sent through that caller.
 */
using System.Threading.Tasks;
using ThreatProtectionService.Core;
using ThreatProtectionService.Core.Interfaces.FileScanner;
using ThreatProtectionService.Core.Models.FileActivity;
using BrareVan.Communication.Pipes.Discovery;
using ThreatProtection.Contracts.Ipc;

namespace ThreatProtectionService.Api.Ipc
{
    public class FileProtectionEventsIpcClient : IFileProtectionEventsIpcClient
    {
        private readonly IPipeCaller<IFileProtectionEventsIpc> _client;

        public FileProtectionEventsIpcClient(IPipeDiscovery pipeDiscovery)
        {
            _client = pipeDiscovery.GetCaller<IFileProtectionEventsIpc>();
        }

        public async Task SentFileEvent(FileProtectionEvent? fileProtectionEvent)
        {
            // A null event is dropped, and the returned task completes without using the pipe.
            if (fileProtectionEvent is null)
            {
                return;
            }
            
            var activityEvent = IpcMapper.Map(fileProtectionEvent);
            await _client.InvokeFirst(client => client.Send(activityEvent));
        }
    }
}
