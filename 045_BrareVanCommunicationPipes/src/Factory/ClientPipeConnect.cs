/*
 * Runs the client side of a pipe handshake: it connects to a public named pipe, identifies the
 * server process, checks it through a mirror pipe the client hosts, then exchanges public keys and
 * opens the private pipes the server names. TryConnect runs these stages in order: the public
 * connect, the untrusted check, the mirror test and the group trust check. It then hands the
 * still-open public stream to ClientConnectPrivate, which sends the local key, reads the reply,
 * stores trust for a server not yet trusted, and connects each private pipe. Each stage maps
 * failure or cancellation to a ConnectErrorInfo and returns early. Trace start and stop events
 * bracket the stages.
 */
using System.IO.Pipes;
using System.Security.Principal;

using BrareVan.Communication.Pipes.Cancellation;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.Trace;
using BrareVan.Communication.PipeTypes.Trust;

namespace BrareVan.Communication.Pipes.Factory
{
    internal sealed class ClientPipeConnect : IPipeConnect
    {
        /// <summary>
        /// Consulted at three points per connection: the untrusted check, the trust check against
        /// the group SID, and storing the key the server supplies.
        /// </summary>
        readonly IKeyStorage _keyStorage;
        readonly IProcessInfo _processInfo;
        readonly IPublicReadWrite _publicReadWrite;
        readonly ICreateClientStream _createClient;

        public ClientPipeConnect(
            in IKeyStorage keyStorage,
            in IProcessInfo processInfo,
            in IPublicReadWrite publicReadWrite,
            in ICreateClientStream createClient)
        {
            _keyStorage = keyStorage;
            _processInfo = processInfo;
            _publicReadWrite = publicReadWrite;
            _createClient = createClient;
        }

        /// <summary>
        /// pipeCountExisting is only passed on to ClientConnectPrivate and its trace. The public
        /// stream is disposed when this method returns, which on success is after the private pipes
        /// have been connected.
        /// </summary>
        public async Task<Result<PipeStreamConnected[], ConnectErrorInfo>> TryConnect(
            PipePublicName name,
            int pipeCountExisting,
            CancellationToken token)
        {
            PipeTrace.Log.ClientConnectStart(name.BaseName);
            // Checking cancellation first means no pipe stream is created for a request that is
            // already cancelled.
            if (token.IsCancellationRequested)
            {
                PipeTrace.Log.ClientConnectStop(ConnectError.PublicConnectCancelled);
                return new ConnectErrorInfo(ConnectError.PublicConnectCancelled, default, "Connect to a public pipe cancelled before starting.", default);
            }

            using PipeClientStream streamPublic = _createClient.Create(name.BaseName);
            // The public connect is bounded both by ClientPublicTimeoutConnect and by the caller's
            // token. The linked source lives until the method returns.
            using var stopOrTimeoutSource = token.WithTimeout(PipeStreamConfig.ClientPublicTimeoutConnect);
            PipeTrace.Log.ClientConnectStreamStart();
            var resultPublic = await streamPublic.TryConnect(stopOrTimeoutSource.Token).ConfigureAwait(false);
            // BoolToNone turns a successful connect into ConnectErrorInfo.None, so a single IsNone
            // test covers both outcomes. Cancellation and other failures get separate error codes.
            ConnectErrorInfo connectErrorPublic = resultPublic.GetValueAs(
                ConnectErrorInfo.BoolToNone,
                ex => ex.IsCancelled ?
                    new ConnectErrorInfo(ConnectError.PublicConnectCancelled, default, "Connect to a public pipe cancelled.", default) :
                    new ConnectErrorInfo(ConnectError.PublicConnectError, default, "Connect to a public pipe failed.", ex));
            PipeTrace.Log.ClientConnectStreamStop(connectErrorPublic.Error);
            if (!connectErrorPublic.IsNone)
            {
                PipeTrace.Log.ClientConnectStop(connectErrorPublic.Error);
                return connectErrorPublic;
            }

            // Without the server's PID, neither the trust lookups nor the mirror comparison can
            // run, so a null PID ends the attempt with ConnectionUnknown.
            var serverProcessIdMaybe = streamPublic.ForeignProcessId;
            if (serverProcessIdMaybe == null)
            {
                PipeTrace.Log.ClientConnectStop(ConnectError.ConnectionUnknown);
                return new ConnectErrorInfo(ConnectError.ConnectionUnknown, default, "Connection unknown (Server PID 'unknown').", default);
            }

            int serverProcessId = serverProcessIdMaybe.Value;
            // A server process already marked untrusted is rejected before any data is exchanged.
            // The error carries the process log info.
            if (_keyStorage.IsUntrusted(serverProcessId))
            {
                PipeTrace.Log.ClientConnectStop(ConnectError.NotTrusted);
                return new ConnectErrorInfo(ConnectError.NotTrusted, _processInfo.GetLogInfo(serverProcessId), "Not trusted for some time.", default);
            }

            // Gets the caller's token rather than the public-connect source; the mirror test
            // applies its own timeouts to its read and wait.
            var resultMirrorConnection = await TestMirrorConnection(streamPublic, serverProcessId, token).ConfigureAwait(false);
            var connectErrorInfoMirror = resultMirrorConnection.GetValueAs(ConnectErrorInfo.BoolToNone, i => i);
            if (!connectErrorInfoMirror.IsNone)
            {
                PipeTrace.Log.ClientConnectStop(connectErrorInfoMirror.Error);
                return connectErrorInfoMirror;
            }

            // This call passes no key and checks the server PID together with the public stream's
            // group SID. SelectFlipError turns a failure into WasUntrusted and a success into
            // None.
            var resultPipeTrust = _keyStorage.TryTrust(serverProcessId, streamPublic.GetGroupSid());
            var connectErrorInfoTrust = resultPipeTrust.SelectFlipError(
                ex => new ConnectErrorInfo(ConnectError.WasUntrusted, _processInfo.GetLogInfo(serverProcessId), "Unexpected communicating party.", ex),
                _ => ConnectErrorInfo.None);
            if (!connectErrorInfoTrust.IsNone)
            {
                PipeTrace.Log.ClientConnectStop(connectErrorInfoTrust.Error);
                return connectErrorInfoTrust;
            }

            // ClientConnectPrivate traces its own outcome, and its result is returned unchanged.
            // The stop event below closes the outer stage.
            var resultClient = await ClientConnectPrivate(streamPublic, serverProcessIdMaybe.Value, pipeCountExisting, token).ConfigureAwait(false);
            PipeTrace.Log.ClientConnectStop(ConnectError.None);
            return resultClient;
        }

        /// <summary>
        /// Expects a public stream that is connected and already vetted. It sends this side's
        /// public key, reads the server's PublicResponse, and connects to every private pipe name
        /// in that response.
        /// </summary>
        internal async Task<Result<PipeStreamConnected[], ConnectErrorInfo>> ClientConnectPrivate(
            PipeClientStream streamPublic,
            int serverProcessId,
            int pipeCountExisting,
            CancellationToken stoppingToken)
        {
            PipeTrace.Log.ClientConnectPrivateStart(serverProcessId, pipeCountExisting);
            // Looked up once and attached to every error this method returns.
            ProcessLogInfo info = _processInfo.GetLogInfo(serverProcessId);
            if (stoppingToken.IsCancellationRequested)
            {
                PipeTrace.Log.ClientConnectPrivateStop(ConnectError.PublicWriteCancelled);
                return new ConnectErrorInfo(ConnectError.PublicWriteCancelled, info, "Write to a public pipe cancelled before starting.", default);
            }

            // Read before the exchange. If the server is already trusted, the key in the response
            // is neither validated nor stored.
            bool isTrusted = _keyStorage.IsTrusted(serverProcessId);
            byte[] publicKeyLocal = _keyStorage.GetLocalPublicKey();
            // The write is bounded only by stoppingToken; no extra timeout is linked in.
            var resultPublicWrite = await _publicReadWrite.TryWrite(
                streamPublic,
                new PublicRequest(publicKeyLocal),
                _ => { },
                stoppingToken).ConfigureAwait(false);
            ConnectErrorInfo connectErrorInfoWrite = resultPublicWrite.GetValueAs(
                ConnectErrorInfo.UnitToNone,
                ex => ex.IsCancelled ? new ConnectErrorInfo(ConnectError.PublicWriteCancelled, info, "Write to a public pipe cancelled.", default) :
                    new ConnectErrorInfo(ConnectError.PublicWriteError, info, "Write to a public pipe failed.", ex));
            if (!connectErrorInfoWrite.IsNone)
            {
                PipeTrace.Log.ClientConnectPrivateStop(connectErrorInfoWrite.Error);
                return connectErrorInfoWrite;
            }

            // Waits until the server has drained the request before reading its reply. Every drain
            // failure, including cancellation, maps to PublicWaitForDrainError.
            resultPublicWrite = await streamPublic.TryWaitForPipeDrain(_ => { }, PipeType.Public, stoppingToken).ConfigureAwait(false);
            var resultWaitForPipeDrain = resultPublicWrite.GetValueAs(
                ConnectErrorInfo.UnitToNone,
                ex => new ConnectErrorInfo(ConnectError.PublicWaitForDrainError, info, "WaitForPipeDrain() failed.", ex));
            if (!resultWaitForPipeDrain.IsNone)
            {
                PipeTrace.Log.ClientConnectPrivateStop(resultWaitForPipeDrain.Error);
                return resultWaitForPipeDrain;
            }

            if (stoppingToken.IsCancellationRequested)
            {
                PipeTrace.Log.ClientConnectPrivateStop(ConnectError.PublicReadCancelled);
                return new ConnectErrorInfo(ConnectError.PublicReadCancelled, info, "Public pipe read cancelled.", default);
            }

            // Captured by the success lambda, because GetValueAs yields only the error info.
            PublicResponse? responseMaybe = null;
            using var cts = stoppingToken.WithTimeout(PipeStreamConfig.PublicTimeoutRead);
            var resultPublicRead = await _publicReadWrite.TryRead<PublicResponse>(streamPublic, _ => { }, cts.Token).ConfigureAwait(false);
            ConnectErrorInfo connectErrorPublicRead = resultPublicRead.GetValueAs(
                r =>
                {
                    responseMaybe = r;
                    return ConnectErrorInfo.None;
                },
                ex => ex.IsCancelled ?
                    new ConnectErrorInfo(ConnectError.PublicReadCancelled, info, "Public pipe read cancelled.", default) :
                    new ConnectErrorInfo(ConnectError.PublicReadError, info, "Public pipe read failed.", ex));
            if (!connectErrorPublicRead.IsNone || responseMaybe == null)
            {
                PipeTrace.Log.ClientConnectPrivateStop(connectErrorPublicRead.Error);
                return connectErrorPublicRead;
            }

            var response = responseMaybe.Value;
            // A missing or empty name list, or an empty first name, means the server sent no
            // usable pipes. Only the first name is checked for emptiness.
            if (response!.PrivatePipeNames == null || response.PrivatePipeNames.Length == 0 || string.IsNullOrEmpty(response.PrivatePipeNames[0]))
            {
                PipeTrace.Log.ClientConnectPrivateStop(ConnectError.PrivateConnectCancelled);
                return new ConnectErrorInfo(ConnectError.PrivateConnectCancelled, info, "Public response is empty. Possibly connect cancelled or timed out on the other side.", default);
            }

            if (!isTrusted)
            {
                // Any key whose length is not exactly 32 bytes, for example 0 or 64, is refused
                // before it is stored.
                if (response.PublicKey.Length != 32)
                {
                    PipeTrace.Log.ClientConnectPrivateStop(ConnectError.SuppliedPublicKeyIsInvalid);
                    return new ConnectErrorInfo(ConnectError.SuppliedPublicKeyIsInvalid, info, "Public key supplied is invalid or already trusted.", default);
                }
                // Stores the server's key under its PID and the public stream's group SID. A
                // failure aborts with TrustCouldNotBeEstablished.
                var result = _keyStorage.TryTrust(serverProcessId, streamPublic.GetGroupSid(), response.PublicKey);
                var connectErrorTrust = result.SelectFlipError(
                    ex => new ConnectErrorInfo(ConnectError.TrustCouldNotBeEstablished, info, "Not trusted.", ex),
                    _ => ConnectErrorInfo.None);
                if (!connectErrorTrust.IsNone)
                {
                    PipeTrace.Log.ClientConnectPrivateStop(connectErrorTrust.Error);
                    return connectErrorTrust;
                }
            }

            // Creates one client stream per name before any of them connects.
            var clientsPrivate = response.PrivatePipeNames.SelectAs(_createClient.Create);
            // Holds only the most recent failure; earlier failures are overwritten.
            ConnectErrorInfo lastError = ConnectErrorInfo.None;
            List<PipeStreamConnected> pipesConnected = new(clientsPrivate.Length);
            foreach (PipeClientStream streamPrivate in clientsPrivate)
            {
                // Cancellation between connects returns an error, even when some private pipes are
                // already in pipesConnected.
                if (stoppingToken.IsCancellationRequested)
                {
                    PipeTrace.Log.ClientConnectPrivateStop(ConnectError.PrivateConnectCancelled);
                    return new ConnectErrorInfo(ConnectError.PrivateConnectCancelled, info, "Private connection cancelled before starting.", default);
                }

                // Each private pipe gets its own timeout window, so the total wait grows with the
                // number of names. For example, three names can wait up to three times
                // ClientPrivateTimeoutConnect.
                using var stopOrTimeoutSource = stoppingToken.WithTimeout(PipeStreamConfig.ClientPrivateTimeoutConnect);
                PipeTrace.Log.ClientConnectStreamStart();
                var resultConnect = await streamPrivate.TryConnect(stopOrTimeoutSource.Token).ConfigureAwait(false);
                ConnectErrorInfo connectErrorInfo = resultConnect.GetValueAs(ConnectErrorInfo.BoolToNone, ex =>
                    {
                        // A stream that failed to connect is disposed here. Connected streams pass
                        // into PipeStreamConnected instead.
                        streamPrivate.Dispose();
                        return ex.IsCancelled ?
                            new ConnectErrorInfo(ConnectError.PrivateConnectCancelled, info, "Private connection cancelled.", default) :
                            new ConnectErrorInfo(ConnectError.PrivateConnectError, info, "Private connection failed.", ex);
                    });

                PipeTrace.Log.ClientConnectStreamStop(connectErrorInfo.Error);
                if (!connectErrorInfo.IsNone)
                {
                    lastError = connectErrorInfo;
                    // One failure does not stop the loop. For example, four names with one failed
                    // connect yield three connected pipes.
                    continue;
                }

                // Each connected pipe carries the server's process info and the ExpiresAt value
                // from the response.
                pipesConnected.Add(new(streamPrivate, in info, response.ExpiresAt));
            }

            // Only when every private connect fails is the last failure reported.
            if (pipesConnected.Count == 0)
            {
                PipeTrace.Log.ClientConnectPrivateStop(lastError.Error);
                return lastError;
            }

            PipeTrace.Log.ClientConnectPrivateStop(ConnectError.None);
            return Result<PipeStreamConnected[], ConnectErrorInfo>.FromValue(pipesConnected.ToArray());
        }

        /// <summary>
        /// Reverse check on the server's identity. The server sends a pipe name over the public
        /// pipe, the client hosts that pipe, and the same process must connect back to it. Returns
        /// true on success.
        /// </summary>
        private async Task<Result<bool, ConnectErrorInfo>> TestMirrorConnection(
            PipeClientStream streamPublic,
            int serverProcessId,
            CancellationToken stoppingToken)
        {
            ProcessLogInfo info = _processInfo.GetLogInfo(serverProcessId);
            if (stoppingToken.IsCancellationRequested)
            {
                return new ConnectErrorInfo(ConnectError.PublicReadCancelled, info, "Public pipe mirror read cancelled before starting.", default);
            }

            PipeMirrorName? nameMirrorMaybe = null;
            // The mirror name read is bounded by PublicTimeoutRead as well as the caller's token.
            using var cts = stoppingToken.WithTimeout(PipeStreamConfig.PublicTimeoutRead);
            var resultMirrorRead = await _publicReadWrite.TryRead<PipeMirrorName>(streamPublic, _ => { }, cts.Token).ConfigureAwait(false);
            var connectErrorPublicRead = resultMirrorRead.GetValueAs(
                n =>
                {
                    nameMirrorMaybe = n;
                    return ConnectErrorInfo.None;
                },
                ex => ex.IsCancelled ?
                    new ConnectErrorInfo(ConnectError.PublicReadCancelled, info, "Public pipe mirror read cancelled.", default) :
                    new ConnectErrorInfo(ConnectError.PublicReadError, info, "Public pipe mirror read failed.", ex));
            if (nameMirrorMaybe == null || !connectErrorPublicRead.IsNone)
            {
                return connectErrorPublicRead;
            }

            var nameMirror = nameMirrorMaybe.Value;
            // A message that was read but has no name is reported as a PublicReadError marked
            // empty.
            if (nameMirror.Name == null)
            {
                return new ConnectErrorInfo(ConnectError.PublicReadError, info, "Public pipe mirror read failed. Empty.", default);
            }

            // Single-instance server pipe with access limited to the public stream's group SID. It
            // is disposed when the method returns, after the ack is written.
            using var streamMirror = new PipeServerStream(
                AccessControlledCreateServerStream.New((string)nameMirror, 1, [streamPublic.GetGroupSid()]),
                (string)nameMirror);

            if (stoppingToken.IsCancellationRequested)
            {
                return new ConnectErrorInfo(ConnectError.MirrorConnectCancelled, info, "Connect mirror cancelled before starting.", default);
            }

            using var stopOrTimeoutSource = stoppingToken.WithTimeout(PipeStreamConfig.ClientMirrorTimeoutConnect);
            PipeTrace.Log.ClientConnectStreamStart();
            var resultMirror = await streamMirror.TryWaitForConnection(stopOrTimeoutSource.Token).ConfigureAwait(false);
            ConnectErrorInfo connectErrorMirrorConnect = resultMirror.GetValueAs(
                    ConnectErrorInfo.BoolToNone,
                    ex => ex.IsCancelled ? new ConnectErrorInfo(ConnectError.MirrorConnectCancelled, info, "Connect mirror cancelled.", default) :
                        new ConnectErrorInfo(ConnectError.MirrorConnectError, info, "Connect mirror failed.", ex));
            PipeTrace.Log.ClientConnectStreamStop(connectErrorMirrorConnect.Error);
            if (!connectErrorMirrorConnect.IsNone)
            {
                return connectErrorMirrorConnect;
            }

            var serverProcessIdMaybe = streamMirror.ForeignProcessId;
            // The connecting PID must match the one seen on the public pipe. For example, 1200 on
            // the public pipe and 1300 on the mirror gives MirrorConnectError.
            if (serverProcessIdMaybe == null || serverProcessIdMaybe != serverProcessId)
            {
                return new ConnectErrorInfo(ConnectError.MirrorConnectError, info, "Mismatched mirror connection. Expecting connection from the same source.", default);
            }

            if (!stoppingToken.IsCancellationRequested)
            {
                // The ack tells the server that the mirror check passed. No timeout applies beyond
                // stoppingToken.
                var resultAck = await _publicReadWrite.TryWrite(streamMirror, "ack", _ => { }, stoppingToken).ConfigureAwait(false);
                var connectErrorInfo = resultAck.GetValueAs(
                    ConnectErrorInfo.UnitToNone,
                    ex => ex.IsCancelled ? new ConnectErrorInfo(ConnectError.MirrorConnectCancelled, info, "Mirror ack write cancelled.", default) :
                        new ConnectErrorInfo(ConnectError.MirrorConnectError, info, "Mirror ack write failed.", ex));
                if (!connectErrorInfo.IsNone)
                {
                    return connectErrorInfo;
                }

                return true;
            }
            // Reached only when cancellation arrives after the PID check and before the ack is
            // written.
            return new ConnectErrorInfo(ConnectError.MirrorConnectCancelled, info, "Mirror ack write cancelled before starting.", default);
        }
    }
}
