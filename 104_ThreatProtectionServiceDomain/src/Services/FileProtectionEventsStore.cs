/*
 * Each file protection event is queued in memory and also sent over the IPC client. Readers drain
 * the queue through a blocking, consuming enumeration.
 */
using System.Collections.Concurrent;
using ThreatProtectionService.Core.Interfaces.FileScanner;
using ThreatProtectionService.Core.Models.FileActivity;

namespace ThreatProtectionService.Domain.Services;

public class FileProtectionEventsStore : IFileProtectionEventsStore
{
    private readonly IFileProtectionEventsIpcClient _fileProtectionEvents;
    private readonly BlockingCollection<FileProtectionEvent> _registeredMalware = new BlockingCollection<FileProtectionEvent>();

    public FileProtectionEventsStore(IFileProtectionEventsIpcClient fileProtectionEvents)
    {
        _fileProtectionEvents = fileProtectionEvents;
    }

    public void Add(FileProtectionEvent info)
    {
        _registeredMalware.Add(info);
        _fileProtectionEvents.SentFileEvent(info);
    }

    public IEnumerable<FileProtectionEvent> ListenEvents(CancellationToken ct)
    {
        // This blocks for new events until the token is cancelled, which throws
        // OperationCanceledException. Each event goes to only one reader.
        return _registeredMalware.GetConsumingEnumerable(ct);
    }
}
