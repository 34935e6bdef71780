// Stand-in for the vendor's native `dalrofen` file-transfer engine (the uniffi object behind
// IDalroFen in 109), used when the native library can't be loaded. Peers are the other stand-in
// engines of this process, found by the address they were started on. A transfer offers its files
// to the peer (RequestQueued here, RequestReceived there); a download copies the file's bytes into
// the chosen folder and reports FileStarted/FileDownloaded to the receiver and FileUploaded to the
// sender. Events reach the EventCallback in order, on a pool thread, as the native engine's do.
// Compiled into BrareVan.MelranexDrop (109) as a linked file; MelranexDropFactory picks it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace uniffi.dalrofen;

internal sealed class StandInDalroFen : IDalroFen, IDisposable
{
    private const int ConnectDelayMs = 100;
    private static readonly ConcurrentDictionary<string, StandInDalroFen> _peers = new();
    private readonly EventCallback _events;
    private readonly Logger _logger;
    private readonly ConcurrentDictionary<string, StandInTransfer> _transfers = new();
    private readonly object _queueLock = new();
    private Task _queue = Task.CompletedTask;
    private string? _address;

    public StandInDalroFen(EventCallback events, KeyStore keyStore, Logger logger)
    {
        _events = events;
        _logger = logger;
    }

    private sealed record StandInFile(string Id, string Path, string Name, ulong Size, List<string> States);

    private sealed record StandInTransfer(string Id, string Peer, bool Outgoing, long CreatedAt, List<StandInFile> Files);

    public void Start(string addr, Config config)
    {
        if (_address != null) throw new LibdropException("InstanceStart");
        if (!_peers.TryAdd(addr, this)) throw new LibdropException("AddrInUse");
        _address = addr;
        _logger.OnLog(LogLevel.Info, $"stand-in engine listening on {addr}");
    }

    public void Stop()
    {
        if (_address == null) throw new LibdropException("NotStarted");
        _peers.TryRemove(_address, out _);
        _address = null;
    }

    public string NewTransfer(string peer, List<TransferDescriptor> descriptors)
    {
        var from = _address ?? throw new LibdropException("NotStarted");
        var files = descriptors.Cast<TransferDescriptor.Path>().Select(d => new FileInfo(d.path)).ToList();
        if (files.Count == 0 || files.Any(f => !f.Exists)) throw new LibdropException("BadInput");
        var id = Guid.NewGuid().ToString();
        var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        var outgoing = new StandInTransfer(id, peer, true, now, files.Select((f, i) =>
            new StandInFile($"{i}-{f.Name}", f.FullName, f.Name, (ulong)f.Length, new List<string>())).ToList());
        _transfers[id] = outgoing;
        // The peer is reached after the call returns, as over the network.
        Task.Delay(ConnectDelayMs).ContinueWith(_ =>
        {
            Emit(new EventKind.RequestQueued(peer, id, outgoing.Files.Select(f => new QueuedFile(f.Id, f.Name, f.Size, System.IO.Path.GetDirectoryName(f.Path))).ToList()));
            if (_peers.TryGetValue(peer, out var receiver))
            {
                var incoming = outgoing with { Peer = from, Outgoing = false, Files = outgoing.Files.Select(f => f with { States = new List<string>() }).ToList() };
                receiver._transfers[id] = incoming;
                receiver.Emit(new EventKind.RequestReceived(from, id, incoming.Files.Select(f => new ReceivedFile(f.Id, f.Name, f.Size)).ToList()));
            }
            else
            {
                Emit(new EventKind.TransferFailed(id, new Status(StatusCode.ConnectionClosedByPeer, null)));
            }
        });
        return id;
    }

    public void DownloadFile(string transferId, string fileId, string destination)
    {
        var (transfer, file) = Find(transferId, fileId);
        if (transfer.Outgoing) throw new LibdropException("BadInput");
        if (!_peers.TryGetValue(transfer.Peer, out var sender)) throw new LibdropException("TransferCreate");
        Task.Run(() =>
        {
            Emit(new EventKind.FileStarted(transferId, fileId, 0));
            sender.Emit(new EventKind.FileStarted(transferId, fileId, 0));
            try
            {
                Directory.CreateDirectory(destination);
                var finalPath = Path.Combine(destination, file.Name);
                File.Copy(sender.Find(transferId, fileId).File.Path, finalPath, true);
                file.States.Add("completed");
                Emit(new EventKind.FileDownloaded(transferId, fileId, finalPath));
                sender.Emit(new EventKind.FileUploaded(transferId, fileId));
            }
            catch (IOException)
            {
                file.States.Add("failed");
                Emit(new EventKind.FileFailed(transferId, fileId, new Status(StatusCode.IoError, null)));
                sender.Emit(new EventKind.FileFailed(transferId, fileId, new Status(StatusCode.ConnectionClosedByPeer, null)));
            }
        });
    }

    public void RejectFile(string transferId, string fileId)
    {
        var (transfer, file) = Find(transferId, fileId);
        file.States.Add("rejected");
        Emit(new EventKind.FileRejected(transferId, fileId, false));
        if (_peers.TryGetValue(transfer.Peer, out var peer)) peer.Emit(new EventKind.FileRejected(transferId, fileId, true));
    }

    public void FinalizeTransfer(string transferId)
    {
        if (!_transfers.TryGetValue(transferId, out var transfer)) throw new LibdropException("BadInput");
        Emit(new EventKind.TransferFinalized(transferId, false));
        if (_peers.TryGetValue(transfer.Peer, out var peer)) peer.Emit(new EventKind.TransferFinalized(transferId, true));
    }

    public void RemoveFile(string transferId, string fileId) => Find(transferId, fileId).Transfer.Files.RemoveAll(f => f.Id == fileId);

    public void PurgeTransfers(List<string> transferIds) => transferIds.ForEach(id => _transfers.TryRemove(id, out _));

    public void PurgeTransfersUntil(long until)
    {
        foreach (var transfer in _transfers.Values.Where(t => t.CreatedAt / 1000 < until)) _transfers.TryRemove(transfer.Id, out _);
    }

    public void NetworkRefresh()
    {
        if (_address == null) throw new LibdropException("NotStarted");
    }

    public void SetFdResolver(FdResolver resolver)
    {
    }

    public List<TransferInfo> TransfersSince(long since) => _transfers.Values
        .Where(t => t.CreatedAt / 1000 >= since)
        .Select(t => new TransferInfo(t.Id, t.CreatedAt, t.Peer, new List<TransferState>(), t.Outgoing
            ? new TransferKind.Outgoing(t.Files.Select(f => new OutgoingPath(f.Id, f.Name, f.Size, f.States.Contains("completed") ? f.Size : 0,
                new OutgoingFileSource.BasePath(Path.GetDirectoryName(f.Path)!),
                f.States.Select(s => new OutgoingPathState(t.CreatedAt, s == "rejected" ? new OutgoingPathStateKind.Rejected(false, 0) : new OutgoingPathStateKind.Completed())).ToList())).ToList())
            : new TransferKind.Incoming(t.Files.Select(f => new IncomingPath(f.Id, f.Name, f.Size, f.States.Contains("completed") ? f.Size : 0,
                f.States.Select(s => new IncomingPathState(t.CreatedAt, s == "rejected" ? new IncomingPathStateKind.Rejected(false, 0) : new IncomingPathStateKind.Completed(f.Name))).ToList())).ToList())))
        .ToList();

    public void Dispose()
    {
        if (_address != null) Stop();
    }

    private (StandInTransfer Transfer, StandInFile File) Find(string transferId, string fileId)
    {
        if (_transfers.TryGetValue(transferId, out var transfer) && transfer.Files.FirstOrDefault(f => f.Id == fileId) is { } file)
            return (transfer, file);
        throw new LibdropException("BadInput");
    }

    private void Emit(EventKind kind)
    {
        var @event = new Event(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), kind);
        lock (_queueLock)
        {
            _queue = _queue.ContinueWith(_ => _events.OnEvent(@event), TaskScheduler.Default);
        }
    }
}
