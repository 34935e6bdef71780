using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Text.Json;
using Microsoft.Win32.SafeHandles;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.Factory;
using BrareVan.Communication.Pipes.Trace;
using BrareVan.Communication.PipeTypes.Trust;
using Microsoft.Extensions.Logging;

namespace BrareVan.Communication.Pipes;

/// <summary>
/// The public (discoverable) name of a pipe server.
/// </summary>
public readonly record struct PipePublicName(string BaseName)
{
    public override string ToString() => BaseName;
}

public static class PipePublicNameExtensions
{
    /// <summary>
    /// Whether a server currently listens on the name (on Unix .NET pipes are sockets in the temp folder).
    /// </summary>
    public static bool IsAvailable(this PipePublicName name) => OperatingSystem.IsWindows()
        ? File.Exists(@"\\.\pipe\" + name.BaseName)
        : File.Exists(Path.Combine(Path.GetTempPath(), "CoreFxPipe_" + name.BaseName));
}

public sealed record PipeTimeouts(TimeSpan TimeoutRead, TimeSpan TimeoutWrite, TimeSpan TimeoutDrain)
{
    public static readonly PipeTimeouts DefaultClient = new(PipeStreamConfig.ClientPrivateTimeoutRead, PipeStreamConfig.ClientPrivateTimeoutWrite, PipeStreamConfig.ClientPrivateTimeoutDrain);
    public static readonly PipeTimeouts DefaultServer = new(PipeStreamConfig.ServerPrivateTimeoutRead, PipeStreamConfig.ServerPrivateTimeoutWrite, PipeStreamConfig.ServerPrivateTimeoutDrain);
}

/// <summary>
/// A connected .NET pipe stream with a trace id and the peer's process id.
/// </summary>
public abstract class PipeStream : IDisposable
{
    private static int _lastId;

    protected PipeStream(System.IO.Pipes.PipeStream inner, string name)
    {
        Inner = inner;
        Name = name;
        Id = Interlocked.Increment(ref _lastId);
    }

    internal System.IO.Pipes.PipeStream Inner { get; }
    public string Name { get; }
    public int Id { get; }
    public SafePipeHandle SafePipeHandle => Inner.SafePipeHandle;

    public int? ForeignProcessId => Inner.IsConnected ? PeerProcessId.Get(this) : null;

    public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct) => Inner.ReadAsync(buffer, offset, count, ct);

    public Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken ct) => Inner.WriteAsync(buffer, offset, count, ct);

    /// <summary>
    /// Unix sockets have no drain; the written bytes already sit in the peer's buffer there.
    /// </summary>
    public Task WaitForPipeDrain(CancellationToken ct) => OperatingSystem.IsWindows()
        ? Task.Run(Inner.WaitForPipeDrain, ct).WaitAsync(ct)
        : Task.CompletedTask;

    public void Dispose() => Inner.Dispose();
}

public sealed class PipeClientStream(NamedPipeClientStream inner, string name) : PipeStream(inner, name)
{
    public Task ConnectAsync(CancellationToken ct) => inner.ConnectAsync(ct);
}

public sealed class PipeServerStream(NamedPipeServerStream inner, string name) : PipeStream(inner, name)
{
    public Task WaitForConnectionAsync(CancellationToken ct) => inner.WaitForConnectionAsync(ct);
}

/// <summary>
/// Peer process id: GetNamedPipe{Server,Client}ProcessId on Windows, SO_PEERCRED on Linux.
/// </summary>
internal static class PeerProcessId
{
    internal static int? Get(PipeStream stream)
    {
        var handle = stream.SafePipeHandle.DangerousGetHandle();
        if (OperatingSystem.IsWindows())
        {
            bool ok = stream is PipeClientStream
                ? GetNamedPipeServerProcessId(handle, out uint pid)
                : GetNamedPipeClientProcessId(handle, out pid);
            return ok ? (int)pid : null;
        }

        var cred = new int[3];
        int length = 12;
        return getsockopt((int)handle, 1 /* SOL_SOCKET */, 17 /* SO_PEERCRED */, cred, ref length) == 0 ? cred[0] : null;
    }

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool GetNamedPipeServerProcessId(nint pipe, out uint serverProcessId);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool GetNamedPipeClientProcessId(nint pipe, out uint clientProcessId);

    [DllImport("libc", SetLastError = true)]
    private static extern int getsockopt(int socket, int level, int optionName, int[] optionValue, ref int optionLength);
}

/// <summary>
/// The name of the pipe a client hosts so the server proves its process id by connecting back.
/// </summary>
internal readonly record struct PipeMirrorName(string Name)
{
    public static explicit operator PipeMirrorName(string name) => new(name);
    public static explicit operator string(PipeMirrorName name) => name.Name;
}

internal readonly record struct PipeStateInfo(PipeState State, int TypeHash, PipeState Previous)
{
    internal static PipeStateInfo FromState(PipeState state) => new(state, 0, PipeState.New);
    internal static PipeStateInfo FromState(PipeState state, PipeStateInfo previous) => new(state, previous.TypeHash, previous.State);
    internal static PipeStateInfo FromRequest(PipeState state, IpcRequest request) => new(state, request.GetTypeHashNoCheck(), PipeState.New);

    internal string ToShortDetailString() => $"{State} after {Previous} on '{PipeTraceExtensions.TryGetEntryDetails(TypeHash) ?? "unknown"}'";
}

public readonly record struct ConnectErrorInfo(ConnectError Error, ProcessLogInfo? ForeignProcessInfo, string Message, Exception? Exception = null)
{
    public static readonly ConnectErrorInfo None = new(ConnectError.None, null, string.Empty);
    public bool IsNone => Error == ConnectError.None;
    public static ConnectErrorInfo BoolToNone(bool _) => None;
    public static ConnectErrorInfo UnitToNone(Unit _) => None;
}

public static class ConnectErrorInfoExtensions
{
    /// <summary>
    /// The connect attempts in order, e.g. "PublicConnectError: Connect to a public pipe failed. -> ...".
    /// </summary>
    public static string ToConnectErrorTrailString(this ConnectErrorInfo[] errors) =>
        string.Join(" -> ", errors.Select(e => $"{e.Error}: {e.Message}"));
}

/// <summary>
/// A connected private pipe in a pool; entered by one user at a time.
/// </summary>
public sealed class PipeStreamConnected
{
    private int _entered;
    private Exception? _broken;

    internal PipeStreamConnected(in PipeStream stream, in ProcessLogInfo foreignInfo, DateTime? expiresAt)
    {
        Stream = stream;
        ForeignInfo = foreignInfo;
        ExpiresAt = expiresAt;
    }

    public PipeStream Stream { get; }
    public ProcessLogInfo ForeignInfo { get; }
    public DateTime? ExpiresAt { get; }
    internal PipeStateInfo LastState { get; set; }
    public bool IsBroken => _broken != null;
    public bool IsExpired => ExpiresAt < DateTime.UtcNow;

    internal void SetBrokenWriteRead(Exception ex) => SetBroken(ex, PipeState.WriteReadError);

    internal void SetBrokenDrain(Exception ex) => SetBroken(ex, PipeState.DrainError);

    private void SetBroken(Exception ex, PipeState state)
    {
        _broken = ex;
        LastState = PipeStateInfo.FromState(state, LastState);
    }

    internal bool TryEnter() => Interlocked.CompareExchange(ref _entered, 1, 0) == 0;

    internal void Release()
    {
        LastState = PipeStateInfo.FromState(PipeState.ExclusiveExit, LastState);
        Volatile.Write(ref _entered, 0);
    }
}

internal interface IPipeConnect
{
    Task<Result<PipeStreamConnected[], ConnectErrorInfo>> TryConnect(PipePublicName name, int pipeCountExisting, CancellationToken token);
}

/// <summary>
/// Connected private pipes per public name. Broken and expired pipes are dropped when entering;
/// expired ones that still work get the evict action (the client's goodbye) first.
/// </summary>
internal sealed class ConnectedPipePool(PipePolarity polarity, ILogger<ConnectedPipePool> logger, Func<PipeStreamExclusive, Task> evictLastAction)
{
    private readonly ConcurrentDictionary<PipePublicName, ConcurrentDictionary<PipeStreamConnected, byte>> _sets = new();

    private ConcurrentDictionary<PipeStreamConnected, byte> Set(PipePublicName name) => _sets.GetOrAdd(name, _ => new());

    internal IEnumerable<PipeStreamConnected> GetConnected(PipePublicName name) => Set(name).Keys;

    internal PipeStreamExclusive? TryEnter(PipePublicName name)
    {
        PipeTrace.Log.PoolEnterStart(Environment.ProcessId, name.BaseName);
        foreach (var pipe in Set(name).Keys)
        {
            if (!pipe.TryEnter())
            {
                continue;
            }

            var exclusive = new PipeStreamExclusive(pipe);
            if (pipe.IsBroken || pipe.IsExpired || !pipe.Stream.Inner.IsConnected)
            {
                _ = Remove(name, exclusive);
                continue;
            }

            pipe.LastState = PipeStateInfo.FromState(PipeState.ExclusiveEnter, pipe.LastState);
            PipeTrace.Log.PoolEnterStop(pipe.Stream.Id);
            return exclusive;
        }

        PipeTrace.Log.PoolEnterStop(0);
        return null;
    }

    private async Task Remove(PipePublicName name, PipeStreamExclusive exclusive)
    {
        var pipe = exclusive.PipeConnected;
        Set(name).TryRemove(pipe, out _);
        try
        {
            if (pipe.IsBroken)
            {
                PipeTrace.Log.PoolPipeBroken(pipe.Stream.Id, 0, polarity);
            }
            else
            {
                PipeTrace.Log.PoolPipeExpired(pipe.Stream.Id);
                await evictLastAction(exclusive).ConfigureAwait(false);
                PipeTrace.Log.PoolPipeEvicted(pipe.Stream.Id, polarity);
            }
        }
        catch (Exception ex)
        {
            logger.LogDebug(ex, "pipe '{PipeName}': evicting failed", name.BaseName);
        }
        finally
        {
            exclusive.Dispose();
            pipe.Stream.Dispose();
        }
    }

    private async Task<Result<PipeStreamExclusive[], ConnectErrorInfo>> Connect(IPipeConnect connect, PipePublicName name, CancellationToken token)
    {
        var set = Set(name);
        var result = await connect.TryConnect(name, set.Count, token).ConfigureAwait(false);
        return result.SelectValue(pipes =>
        {
            if (pipes.Length == 0)
            {
                return new ConnectErrorInfo(ConnectError.ConnectedSetZero, null, "No pipe connected.");
            }

            var entered = new List<PipeStreamExclusive>(pipes.Length);
            foreach (var pipe in pipes)
            {
                pipe.TryEnter();
                set.TryAdd(pipe, 0);
                PipeTrace.Log.PoolPipeAdded(pipe.Stream.Id, polarity);
                entered.Add(new PipeStreamExclusive(pipe));
            }

            return Result<PipeStreamExclusive[], ConnectErrorInfo>.FromValue(entered.ToArray());
        });
    }

    /// <summary>
    /// Connects and keeps the first new pipe entered; the others are released into the pool.
    /// </summary>
    internal async Task<Result<PipeStreamExclusive, ConnectErrorInfo>> TryConnectOne(IPipeConnect connect, PipePublicName name, CancellationToken token)
    {
        var result = await Connect(connect, name, token).ConfigureAwait(false);
        return result.SelectValue(pipes =>
        {
            foreach (var pipe in pipes.Skip(1))
            {
                pipe.Dispose();
            }

            return Result<PipeStreamExclusive, ConnectErrorInfo>.FromValue(pipes[0]);
        });
    }

    internal Task<Result<PipeStreamExclusive[], ConnectErrorInfo>> TryConnectAll(IPipeConnect connect, PipePublicName name, CancellationToken token) =>
        Connect(connect, name, token);
}

public interface IRead
{
    Task<T> Read<T>(PipeStream stream, CancellationToken ct);
}

public interface IWrite
{
    Task Write<T>(PipeStream stream, T message, CancellationToken ct);
}

public interface IPublicReadWrite : IRead, IWrite
{
}

public interface IPrivateReadWrite : IRead, IWrite
{
}

/// <summary>
/// JSON messages encrypted with the key shared with the peer process.
/// </summary>
public sealed class PrivateReadWrite : IPrivateReadWrite
{
    private readonly IKeyStorage _keyStorage;
    private readonly IMessageCipher _cipher;

    public PrivateReadWrite(IKeyStorage keyStorage, IMessageCipher cipher)
    {
        _keyStorage = keyStorage;
        _cipher = cipher;
    }

    private int ForeignProcessId(PipeStream stream) =>
        stream.ForeignProcessId ?? throw new PipeUnknownProcessException("Pipe peer process unknown.");

    public async Task<T> Read<T>(PipeStream stream, CancellationToken ct)
    {
        var length = await stream.ReadMessageLength(ct).ConfigureAwait(false);
        PipePayloadTooLargeException.ThrowIfTooLong(length);
        var encrypted = await stream.Read(length, ct).ConfigureAwait(false);
        PipeTrace.Log.PipeReadPayload(stream.Id, length);
        var json = _keyStorage.WithSharedKey(ForeignProcessId(stream), key => _cipher.Decrypt(encrypted, key));
        return JsonSerializer.Deserialize<T>(json) ?? throw new PipeNullMessageException("null not supported.");
    }

    public async Task Write<T>(PipeStream stream, T message, CancellationToken ct)
    {
        var json = JsonSerializer.SerializeToUtf8Bytes(message);
        var encrypted = _keyStorage.WithSharedKey(ForeignProcessId(stream), key => _cipher.Encrypt(json, key));
        PipePayloadTooLargeException.ThrowIfTooLong(encrypted.Length);
        PipeTrace.Log.PipeWritePayload(stream.Id, encrypted.Length);
        await stream.WriteBytesWithLength(encrypted, ct).ConfigureAwait(false);
    }
}

public sealed class PipePayloadTooLargeException : PipeException
{
    public PipePayloadTooLargeException(string message) : base(message, null, new Dictionary<string, string>())
    {
    }

    internal static void ThrowIfTooLong(int length)
    {
        if (length < 0)
        {
            throw new PipePayloadIsNegativeException($"Payload length {length} is negative.");
        }

        if (length > PipeStreamConfig.MaxMessageLength)
        {
            throw new PipePayloadTooLargeException($"Payload length {length} exceeds {PipeStreamConfig.MaxMessageLength}.");
        }
    }
}

public abstract partial class PipeOperationException
{
    protected PipeOperationException(string message, Exception exception) : base(message, exception, exception.GetInfo())
    {
        IsCancelled = exception is OperationCanceledException;
        IsPipeBroken = exception is IOException or ObjectDisposedException or OperationCanceledException;
        IsCryptoBroken = exception is System.Security.Cryptography.CryptographicException or PipeMissingKeyException;
    }
}

/// <summary>
/// Server streams: the pipe ACL on Windows, plain (current user's socket) elsewhere.
/// </summary>
internal sealed class AccessControlledCreateServerStream(System.Security.Principal.SecurityIdentifier[] allowed) : ICreateServerStream
{
    public PipeServerStream CreatePublic(string name) => Create(name, PipeStreamConfig.ServerTaskCount);

    public PipeServerStream CreatePrivate(string name) => Create(name, PipeStreamConfig.MaxServerInstancesPrivate);

    private PipeServerStream Create(string name, int instances) => new(New(name, instances, allowed), name);

    internal static NamedPipeServerStream New(string name, int instances, System.Security.Principal.SecurityIdentifier[] allowed) =>
        OperatingSystem.IsWindows()
            ? NamedPipeServerStreamAcl.Create(name, PipeDirection.InOut, instances, PipeTransmissionMode.Byte, PipeOptions.Asynchronous,
                PipeStreamConfig.InBufferSize, PipeStreamConfig.OutBufferSize, new PipeSecurity().WithAllowReadWrite(allowed))
            : new NamedPipeServerStream(name, PipeDirection.InOut, instances, PipeTransmissionMode.Byte, PipeOptions.Asynchronous,
                PipeStreamConfig.InBufferSize, PipeStreamConfig.OutBufferSize);
}
