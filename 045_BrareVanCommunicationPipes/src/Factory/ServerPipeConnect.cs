/*
 * Runs the server side of a pipe handshake. It waits for a client on a public named pipe,
 * identifies the client by process ID, and refuses it if the key storage marks it untrusted. It
 * then checks the peer's identity: it sends a fresh mirror pipe name over the public pipe,
 * connects to that name as a client, and requires the same process to answer with an "ack" string.
 * After trust is recorded, it reads the client's request, picks or establishes the local public
 * key, sends back one private pipe name, and waits for the client on that private pipe. Failures
 * come back as a ConnectErrorInfo with a specific ConnectError and are logged through PipeTrace.
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.Cancellation;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.Trace;
using BrareVan.Communication.PipeTypes.Trust;

namespace BrareVan.Communication.Pipes.Factory;

/// <summary>
/// Keeps no mutable state of its own beyond the readonly collaborators, so each TryConnect call
/// runs its own handshake over its own public pipe instance.
/// </summary>
internal class ServerPipeConnect : IPipeConnect
{
    /// <summary>
    /// Answers whether a process ID is trusted or untrusted, records trust for a process, and
    /// supplies the local public key that is sent to clients.
    /// </summary>
    private readonly IKeyStorage _keyStorage;
    private readonly IProcessInfo _processInfo;
    /// <summary>
    /// Serializes every message exchanged on the public and mirror pipes: the mirror name, the
    /// request, the response and the ack string.
    /// </summary>
    private readonly IPublicReadWrite _publicReadWrite;
    /// <summary>
    /// Hands out fresh pipe names, used both for the mirror pipe and for the private pipes.
    /// </summary>
    private readonly IGetName _getName;
    /// <summary>
    /// Creates the public server stream that clients first reach, and the private server streams
    /// named in the response.
    /// </summary>
    private readonly ICreateServerStream _createServer;

    public ServerPipeConnect(
        in IKeyStorage keyStorage,
        in IProcessInfo processInfo,
        in IPublicReadWrite publicReadWrite,
        in IGetName getName,
        in ICreateServerStream serverCreate)
    {
        _keyStorage = keyStorage;
        _processInfo = processInfo;
        _publicReadWrite = publicReadWrite;
        _getName = getName;
        _createServer = serverCreate;
    }

    /// <summary>
    /// Wait for the server pipe to connect to clients.
    /// One, verify the connecting party through a mirror connection.
    /// Two, create new private pipes and return the connections.
    /// </summary>
    /// <param name="name">The server pipe name.</param>
    /// <param name="pipeCountExisting">The number of existing pipes on the server.</param>
    /// <param name="token">The cancellation token to handle shutdown case.</param>
    public async Task<Result<PipeStreamConnected[], ConnectErrorInfo>> TryConnect(
        PipePublicName name,
        int pipeCountExisting,
        CancellationToken token)
    {
        PipeTrace.Log.ServerConnectStart(name.BaseName);
        // Checked before the public pipe is created, so a shutdown already under way does not open
        // a new pipe instance.
        if (token.IsCancellationRequested)
        {
            PipeTrace.Log.ServerConnectStop(ConnectError.PublicConnectCancelled);
            return new ConnectErrorInfo(
                ConnectError.PublicConnectCancelled,
                null,
                "Connect to a public pipe cancelled before starting.");
        }

        using PipeServerStream streamPublic = _createServer.CreatePublic(name.BaseName);

        // The using declaration above keeps the public pipe open until TryConnect returns. That
        // span includes the mirror test and the private handshake, since both talk to the client
        // over this stream.
        PipeTrace.Log.ServerConnectStreamStart();
        Result<bool, PipeOperationException> resStreamPublic =
            await streamPublic.TryWaitForConnection(token).ConfigureAwait(false);

        // BoolToNone maps the success value to ConnectErrorInfo.None. An exception becomes
        // PublicConnectCancelled when it reflects cancellation, and PublicConnectError, keeping
        // the exception, otherwise.
        ConnectErrorInfo errorPublic = resStreamPublic.GetValueAs(
            ConnectErrorInfo.BoolToNone,
            ex =>
            {
                if (ex.IsCancelled)
                {
                    return new ConnectErrorInfo(
                        ConnectError.PublicConnectCancelled,
                        null,
                        "Connect to a public pipe cancelled.");
                }

                return new ConnectErrorInfo(
                    ConnectError.PublicConnectError,
                    null,
                    "Connect to a public pipe failed.",
                    ex);
            });
        PipeTrace.Log.ServerConnectStreamStop(errorPublic.Error);
        if (!errorPublic.IsNone)
        {
            PipeTrace.Log.ServerConnectStop(errorPublic.Error);
            return errorPublic;
        }

        // The peer's process ID is the identity used by every trust check below, so a connection
        // whose peer PID cannot be read is refused.
        int? clientProcessIdMaybe = streamPublic.ForeignProcessId;
        if (!clientProcessIdMaybe.HasValue)
        {
            PipeTrace.Log.ServerConnectStop(ConnectError.ConnectionUnknown);
            return new ConnectErrorInfo(
                ConnectError.ConnectionUnknown,
                null,
                "Connection unknown (Client PID 'unknown').");
        }

        int clientProcessId = clientProcessIdMaybe.Value;

        // Processes the key storage has marked untrusted are refused before any mirror work
        // starts, with their log info attached.
        if (_keyStorage.IsUntrusted(clientProcessId))
        {
            PipeTrace.Log.ServerConnectStop(ConnectError.NotTrusted);
            return new ConnectErrorInfo(
                ConnectError.NotTrusted,
                _processInfo.GetLogInfo(clientProcessId),
                $"Not trusted for some time.");
        }

        // Set only by the success branch of the mirror result below. Off Windows it may stay null
        // and the handshake still goes on.
        SecurityIdentifier? foreignOwnerGroup = null;

        // The mirror test shows that the process which connected here also serves the pipe name it
        // was sent. It yields that process's group SID.
        Result<SecurityIdentifier, ConnectErrorInfo> resMirror = await TestMirrorConnection(
            streamPublic,
            clientProcessId,
            token).ConfigureAwait(false);

        ConnectErrorInfo errorMirror = resMirror.GetValueAs(
            sid =>
            {
                foreignOwnerGroup = sid;
                return ConnectErrorInfo.None;
            },
            i => i);
        // The null check on the SID covers the success path that yields no SID. errorMirror is
        // None in that case, so the returned error carries ConnectError.None. Only on Windows:
        // Unix sockets have no group SID.
        if (!errorMirror.IsNone || (foreignOwnerGroup is null && OperatingSystem.IsWindows()))
        {
            PipeTrace.Log.ServerConnectStop(errorMirror.Error);
            return errorMirror;
        }

        // Records trust for the verified process and its group without a public key. A failure is
        // reported as WasUntrusted with the process log info.
        Result<Unit, PipeTrustException> resTrust = _keyStorage.TryTrust(
            clientProcessId,
            foreignOwnerGroup,
            publicKey: null);
        ConnectErrorInfo errorTrust = resTrust.SelectFlipError(
            ex => new ConnectErrorInfo(
                ConnectError.WasUntrusted,
                _processInfo.GetLogInfo(clientProcessId),
                $"Unexpected communicating party.",
                ex),
            _ => ConnectErrorInfo.None);
        if (!errorTrust.IsNone)
        {
            PipeTrace.Log.ServerConnectStop(errorTrust.Error);
            return errorTrust;
        }

        // The private handshake's result, value or error, is returned unchanged. This method's
        // stop log records ConnectError.None either way, while ServerConnectPrivate logs its own
        // outcome.
        Result<PipeStreamConnected[], ConnectErrorInfo> res = await ServerConnectPrivate(
            streamPublic,
            clientProcessId,
            foreignOwnerGroup,
            pipeCountExisting,
            token).ConfigureAwait(false);

        PipeTrace.Log.ServerConnectStop(ConnectError.None);
        return res;
    }

    /// <summary>
    /// Read the request from the public pipe.
    /// First, resolve the public key from the request, if it is supplied.
    /// Second, generate a response and reserve private pipes.
    /// Third, write back the response.
    /// Last, wait for the private connections and return them.
    /// </summary>
    /// <param name="streamPublic">The connection stream based on a public pipe name.</param>
    /// <param name="clientProcessId">The connecting process ID.</param>
    /// <param name="foreignOwnerGroup">SID for the connecting process owner group (e.g. machine-wide service in Windows).</param>
    /// <param name="pipeCountExisting">The number of existing pipes on the server.</param>
    /// <param name="stoppingToken">The cancellation token to handle shutdown case.</param>
    internal async Task<Result<PipeStreamConnected[], ConnectErrorInfo>> ServerConnectPrivate(
        PipeServerStream streamPublic,
        int clientProcessId,
        SecurityIdentifier foreignOwnerGroup,
        int pipeCountExisting,
        CancellationToken stoppingToken)
    {
        PipeTrace.Log.ServerConnectPrivateStart(clientProcessId, pipeCountExisting);
        // Fetched once and attached to every error this method returns.
        ProcessLogInfo info = _processInfo.GetLogInfo(clientProcessId);
        if (stoppingToken.IsCancellationRequested)
        {
            PipeTrace.Log.ServerConnectPrivateStop(ConnectError.PublicReadCancelled);
            return new ConnectErrorInfo(
                ConnectError.PublicReadCancelled,
                info,
                "Public pipe read cancelled.");
        }

        PublicRequest? request = null;

        // The token from WithTimeout is built on the stopping token with PublicTimeoutRead. It
        // bounds only the request read and is disposed when this block ends.
        using (CancellationTokenSource cts = stoppingToken.WithTimeout(PipeStreamConfig.PublicTimeoutRead))
        {
            Result<PublicRequest, PipeOperationException> resultRead = await _publicReadWrite.TryRead<PublicRequest>(
                streamPublic,
                ex => { },
                cts.Token).ConfigureAwait(false);
            ConnectErrorInfo errorRead = resultRead.GetValueAs<ConnectErrorInfo>(r =>
                {
                    request = r;
                    return ConnectErrorInfo.None;
                },
                ex =>
                {
                    if (ex.IsCancelled)
                    {
                        return new ConnectErrorInfo(
                            ConnectError.PublicReadCancelled,
                            info,
                            "Public pipe read cancelled.");
                    }

                    return new ConnectErrorInfo(
                        ConnectError.PublicReadError,
                        info,
                        "Public pipe read failed.",
                        ex);
                });
            // A read that succeeds but yields a null request also ends here. errorRead is then
            // None, so the returned error carries ConnectError.None.
            if (!errorRead.IsNone || request is null)
            {
                PipeTrace.Log.ServerConnectPrivateStop(errorRead.Error);
                return errorRead;
            }
        }

        ConnectErrorInfo? errorPK = null;
        // The stored local key is used if the client is already trusted. Otherwise trust is first
        // established from the key carried in the request.
        var resKeys = GetLocalPublicKey(clientProcessId, foreignOwnerGroup, request);
        byte[]? local = resKeys.GetValueOr(e =>
            {
                errorPK = e;
                return null;
            });
        // A null key means the error callback ran and set errorPK, so Value is present when it is
        // read here.
        if (local is null)
        {
            PipeTrace.Log.ServerConnectPrivateStop(errorPK!.Value.Error);
            return errorPK.Value;
        }

        // Private pipes get a dispose time once the server already holds many pipes. With 10
        // existing pipes it is now plus PipeConnectedTimeToLiveAboveDesired, and with 19 it is now
        // plus PipeConnectedTimeToLiveAboveMax. With 6 or fewer it is null and no dispose time is
        // passed on.
        DateTime? privateStreamDisposeMaybe = pipeCountExisting switch
        {
            > 18 =>
                DateTime.UtcNow + PipeStreamConfig.PipeConnectedTimeToLiveAboveMax,
            > 6 =>
                DateTime.UtcNow + PipeStreamConfig.PipeConnectedTimeToLiveAboveDesired,
            _ => null,
        };
        // Enumerable.Range(1, 1) yields a single element, so the response names exactly one
        // private pipe. The local key and the dispose time travel with that name.
        var response = new PublicResponse(
            1u,
            Enumerable.Range(1, 1)
                .Select(_ => _getName.GetNextName()).ToArray(),
            local,
            privateStreamDisposeMaybe);

        // The private server pipes are created before the response is written, so they already
        // exist when the client reads the names and connects.
        PipeServerStream[] streamsPrivate = response.PrivatePipeNames.SelectAs(
            _createServer.CreatePrivate);

        if (stoppingToken.IsCancellationRequested)
        {
            PipeTrace.Log.ServerConnectPrivateStop(ConnectError.PublicWriteCancelled);
            return new ConnectErrorInfo(
                ConnectError.PublicWriteCancelled,
                info,
                "Write back to a public pipe cancelled before starting.");
        }

        // Unlike the reads, this write is bounded by the stopping token alone, with no timeout of
        // its own.
        Result<Unit, PipeOperationException> resultWrite = await _publicReadWrite.TryWrite(
            streamPublic,
            response,
            ex => { },
            stoppingToken).ConfigureAwait(false);
        ConnectErrorInfo errorWrite = resultWrite.GetValueAs(
            ConnectErrorInfo.UnitToNone,
            ex =>
            {
                if (ex.IsCancelled)
                {
                    return new ConnectErrorInfo(
                        ConnectError.PublicWriteCancelled,
                        info,
                        "Write back to a public pipe cancelled.");
                }

                return new ConnectErrorInfo(
                    ConnectError.PublicWriteError,
                    info,
                    "Write back to a public pipe failed.",
                    ex);
            });
        // After a failed write the client never learns the private names, so the pipes created for
        // them are disposed before returning.
        if (!errorWrite.IsNone)
        {
            foreach (PipeServerStream streamPrivate in streamsPrivate)
            {
                streamPrivate.Dispose();
            }

            PipeTrace.Log.ServerConnectPrivateStop(errorWrite.Error);
            return errorWrite;
        }

        // Holds the most recent private connect error. It is reported only if no private pipe
        // connects.
        ConnectErrorInfo errorPrivate = ConnectErrorInfo.None;
        List<PipeStreamConnected> streamSuccesses = new List<PipeStreamConnected>(streamsPrivate.Length);
        // Each private pipe gets its own ServerPrivateTimeoutConnect budget, because the using
        // declaration disposes cts1 at the end of every iteration.
        foreach (PipeServerStream streamPrivate in streamsPrivate)
        {
            if (stoppingToken.IsCancellationRequested)
            {
                PipeTrace.Log.ServerConnectPrivateStop(ConnectError.PrivateConnectCancelled);
                return new ConnectErrorInfo(
                    ConnectError.PrivateConnectCancelled,
                    info,
                    "Private connection attempt cancelled before starting.");
            }

            using CancellationTokenSource cts1 = stoppingToken.WithTimeout(
                PipeStreamConfig.ServerPrivateTimeoutConnect);

            PipeTrace.Log.ServerConnectStreamStart();
            Result<bool, PipeOperationException> resultConnect =
                await streamPrivate.TryWaitForConnection(cts1.Token).ConfigureAwait(false);
            // A pipe that fails to connect is disposed inside the error mapping, so only connected
            // pipes are handed to the caller.
            ConnectErrorInfo errorConnect = resultConnect.GetValueAs<ConnectErrorInfo>(
                ConnectErrorInfo.BoolToNone,
                ex =>
                {
                    streamPrivate.Dispose();
                    if (ex.IsCancelled)
                    {
                        return new ConnectErrorInfo(
                            ConnectError.PrivateConnectCancelled,
                            info,
                            "Private connection attempt cancelled.");
                    }

                    return new ConnectErrorInfo(
                        ConnectError.PrivateConnectError,
                        info,
                        "Private connection attempt failed.",
                        ex);
                });

            PipeTrace.Log.ServerConnectStreamStop(errorConnect.Error);
            // A failed pipe does not stop the loop; the remaining pipes are still waited on.
            if (!errorConnect.IsNone)
            {
                errorPrivate = errorConnect;
                continue;
            }

            PipeStream streamConnected = streamPrivate;
            // Each connected pipe carries the client log info and the same dispose time that was
            // sent to the client in the response.
            streamSuccesses.Add(new PipeStreamConnected(in streamConnected, in info, privateStreamDisposeMaybe));
        }

        // With the single pipe created above, an empty list means its connection failed, and that
        // error is returned.
        if (streamSuccesses.Count == 0)
        {
            PipeTrace.Log.ServerConnectPrivateStop(errorPrivate.Error);
            return errorPrivate;
        }

        PipeTrace.Log.ServerConnectPrivateStop(ConnectError.None);
        return Result<PipeStreamConnected[], ConnectErrorInfo>.FromValue(streamSuccesses.ToArray());
    }

    /// <summary>
    /// Writes a new mirror name over the public pipe, then connects to that name as a client. The
    /// process serving it must have the same ID as the public pipe's client and must send "ack". On
    /// success it returns the mirror peer's group SID.
    /// </summary>
    private async Task<Result<SecurityIdentifier, ConnectErrorInfo>> TestMirrorConnection(
        PipeServerStream streamPublic,
        int clientProcessId,
        CancellationToken stoppingToken)
    {
        ProcessLogInfo info = _processInfo.GetLogInfo(clientProcessId);
        if (stoppingToken.IsCancellationRequested)
        {
            return new ConnectErrorInfo(
                ConnectError.PublicWriteCancelled,
                info,
                "Write mirror to a public pipe cancelled before starting.");
        }

        // A fresh name from the same generator as the private pipes, converted explicitly to a
        // mirror name before it is written.
        PipeMirrorName nameMirror = (PipeMirrorName)_getName.GetNextName();
        Result<Unit, PipeOperationException> resultWrite = await _publicReadWrite.TryWrite(
            streamPublic,
            nameMirror,
            ex => { },
            stoppingToken).ConfigureAwait(false);
        ConnectErrorInfo errorWrite = resultWrite.GetValueAs(
            ConnectErrorInfo.UnitToNone,
            ex =>
            {
                if (ex.IsCancelled)
                {
                    return new ConnectErrorInfo(
                        ConnectError.PublicWriteCancelled,
                        info,
                        "Write mirror to a public pipe cancelled.");
                }

                return new ConnectErrorInfo(
                    ConnectError.PublicWriteError,
                    info,
                    "Write mirror to a public pipe failed.",
                    ex);
            });
        if (!errorWrite.IsNone)
        {
            return errorWrite;
        }

        using PipeClientStream streamMirror = new(
            new NamedPipeClientStream(
                ".",
                (string)nameMirror,
                PipeDirection.InOut,
                PipeOptions.Asynchronous,
                TokenImpersonationLevel.Anonymous),
            (string)nameMirror);
        // The client stream above uses TokenImpersonationLevel.Anonymous, so the process serving
        // the mirror pipe cannot identify or impersonate this server through it.
        if (stoppingToken.IsCancellationRequested)
        {
            return new ConnectErrorInfo(
                ConnectError.MirrorConnectCancelled,
                info,
                "Connect mirror cancelled before starting.");
        }

        using CancellationTokenSource cts0 = stoppingToken.WithTimeout(
            PipeStreamConfig.ServerMirrorTimeoutConnect);

        PipeTrace.Log.ServerConnectStreamStart();
        // The connect is bounded by ServerMirrorTimeoutConnect together with the stopping token. A
        // client that does not serve the mirror name in time fails here with
        // MirrorConnectCancelled or MirrorConnectError.
        Result<bool, PipeOperationException> resultConnect = await streamMirror.TryConnect(cts0.Token)
            .ConfigureAwait(false);
        ConnectErrorInfo errorConnect = resultConnect.GetValueAs(
            ConnectErrorInfo.BoolToNone,
            ex =>
            {
                if (ex.IsCancelled)
                {
                    return new ConnectErrorInfo(
                        ConnectError.MirrorConnectCancelled,
                        info,
                        "Connect mirror cancelled.");
                }

                return new ConnectErrorInfo(
                    ConnectError.MirrorConnectError,
                    info,
                    "Connect mirror failed.",
                    ex);
            });

        PipeTrace.Log.ServerConnectStreamStop(errorConnect.Error);
        if (!errorConnect.IsNone)
        {
            return errorConnect;
        }

        // The mirror pipe must be served by the process that connected to the public pipe. A
        // missing PID, or a different one such as 4321 against an expected 1234, fails as a
        // mismatch.
        if (streamMirror.ForeignProcessId is not { } clientProcessIdPrivate
            || clientProcessIdPrivate != clientProcessId)
        {
            return new ConnectErrorInfo(
                ConnectError.MirrorConnectError,
                info,
                $"Mismatched mirror connection. Expecting connection from the same source.");
        }

        if (stoppingToken.IsCancellationRequested)
        {
            return new ConnectErrorInfo(
                ConnectError.MirrorConnectCancelled,
                info,
                "Mirror ack read cancelled before starting.");
        }

        using (CancellationTokenSource cts1 = stoppingToken.WithTimeout(PipeStreamConfig.PublicTimeoutRead))
        {
            // The ack is read from the mirror pipe, not the public one. It must equal "ack"
            // exactly under ordinal comparison, so "ACK" or an empty string fails as a mismatch.
            Result<string, PipeOperationException> resultRead = await _publicReadWrite.TryRead<string>(
                streamMirror,
                ex => { },
                cts1.Token).ConfigureAwait(false);
            ConnectErrorInfo errorRead = resultRead.GetValueAs(
                ack => "ack" == ack
                    ? ConnectErrorInfo.None
                    : new ConnectErrorInfo(
                        ConnectError.MirrorConnectError,
                        info,
                        "Mirror ack mismatch."),
                ex =>
                {
                    if (ex.IsCancelled)
                    {
                        return new ConnectErrorInfo(
                            ConnectError.MirrorConnectCancelled,
                            info,
                            "Mirror ack read cancelled.");
                    }

                    return new ConnectErrorInfo(
                        ConnectError.MirrorConnectError,
                        info,
                        "Mirror ack read failed.",
                        ex);
                });
            if (!errorRead.IsNone)
            {
                return errorRead;
            }
        }

        // This SID becomes foreignOwnerGroup in TryConnect and is passed to each TryTrust call for
        // this client.
        return streamMirror.GetGroupSid();
    }

    /// <summary>
    /// Either pull public key from keyStore, or return internal error.
    /// </summary>
    /// <returns>Public key, or an error if it was not trusted and public key was not supplied.</returns>
    private Result<byte[], ConnectErrorInfo> GetLocalPublicKey(
        int clientProcessId,
        SecurityIdentifier foreignOwnerGroup,
        PublicRequest request)
    {
        // For a process that is already trusted, the key in the request is not examined at all.
        if (_keyStorage.IsTrusted(clientProcessId))
        {
            return _keyStorage.GetLocalPublicKey();
        }

        ProcessLogInfo info = _processInfo.GetLogInfo(clientProcessId);
        // An untrusted client must supply a key of exactly 32 bytes; an empty key has length 0 and
        // is rejected here.
        if (request.PublicKey.Length != 32)
        {
            return new ConnectErrorInfo(
                ConnectError.SuppliedPublicKeyIsInvalid,
                info,
                "Public key was not supplied while still untrusted.");
        }

        // Trust is recorded with the supplied key and the process's group SID. A failure becomes
        // TrustCouldNotBeEstablished with the exception kept.
        ConnectErrorInfo resTrust = _keyStorage.TryTrust(
                clientProcessId,
                foreignOwnerGroup,
                request.PublicKey)
            .SelectFlipError(
                ex => new ConnectErrorInfo(
                    ConnectError.TrustCouldNotBeEstablished,
                    info,
                    "Not trusted.",
                    ex),
                _ => ConnectErrorInfo.None);

        if (!resTrust.IsNone)
        {
            return resTrust;
        }

        // Once trust is established, the same local key as on the trusted path is returned.
        return _keyStorage.GetLocalPublicKey();
    }
}
