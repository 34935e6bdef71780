/*
 * Helpers for named-pipe streams. One group adds Allow ReadWrite rules for well-known SIDs to a
 * PipeSecurity, returning the same object so calls can be chained. Another reads a pipe's group
 * SID from its Windows security descriptor. The Try* methods wrap connect, wait-for-connection and
 * drain, turning thrown exceptions into Result errors, and the drain wrapper also logs start and
 * stop to PipeTrace. ReadMessageLength and WriteBytesWithLength share one framing: a 4-byte
 * big-endian length followed by the payload.
 */
using System;
using System.IO.Pipes;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Trace;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Security;
using Windows.Win32.Security.Authorization;

namespace BrareVan.Communication.Pipes;

internal static class PipeSecurityExtensions
{
    /// <returns>
    /// Never returns `null` nor an empty array.
    /// </returns>
    /// <exception cref="ArgumentException"/>
    internal static SecurityIdentifier[] ToSecurityIdentifiers(this WellKnownSidType[] sidTypes)
    {
        // Each well-known SID type maps to one SecurityIdentifier with no domain SID, keeping the
        // input order and count.
        return sidTypes
            .SelectAs(sidType => new SecurityIdentifier(sidType, domainSid: null));
    }

    internal static PipeSecurity WithAllowReadWrite(this PipeSecurity security, SecurityIdentifier[] identifiers)
    {
        // Adds one rule per identifier; an empty array adds nothing and returns security
        // unchanged.
        foreach (var identifier in identifiers)
        {
            security.AddAccessRule(new PipeAccessRule(
                identifier,
                PipeAccessRights.ReadWrite,
                System.Security.AccessControl.AccessControlType.Allow));
        }

        return security;
    }

    internal static PipeSecurity With(this PipeSecurity security, PipeAccessRule rule)
    {
        security.AddAccessRule(rule);
        return security;
    }
}

internal static class PipeStreamExtensions
{
    /// <returns>
    /// Returns group SID.
    /// </returns>
    internal static unsafe SecurityIdentifier GetGroupSid(this PipeStream stream)
    {
        // Unix sockets carry no Windows security descriptor (and SIDs can't be made there).
        if (!OperatingSystem.IsWindows())
        {
            // Callers on non-Windows get null despite the non-nullable return type and must handle
            // it.
            return null!;
        }

        // groupSid points into this descriptor's memory, so the descriptor is freed only after the
        // SID has been copied.
        var securityDescriptor = PSECURITY_DESCRIPTOR.Null;
        try
        {
            PSID groupSid;
            PInvoke.GetSecurityInfo(
                stream.SafePipeHandle,
                SE_OBJECT_TYPE.SE_FILE_OBJECT,
                OBJECT_SECURITY_INFORMATION.GROUP_SECURITY_INFORMATION,
                ppsidOwner: out _,
                ppsidGroup: out groupSid,
                ppDacl: out _,
                ppSacl: out _,
                ppSecurityDescriptor: out securityDescriptor);

            // Copy bytes, because win32 memory is being released right after the function returns.
            return new SecurityIdentifier((nint)groupSid.Value);
        }
        finally
        {
            // Runs after the SecurityIdentifier is built, whether or not construction succeeded.
            PInvoke.LocalFree((HLOCAL)(nint)securityDescriptor.Value);
        }
    }

    /// <summary>
    /// Returns true on success. Any exception, cancellation included, is returned as a
    /// PipeConnectException rather than thrown.
    /// </summary>
    public static async Task<Result<bool, PipeOperationException>> TryConnect(
        this PipeClientStream client,
        CancellationToken ct)
    {
        try
        {
            await client.ConnectAsync(ct).ConfigureAwait(false);
            return true;
        }
        catch (Exception ex)
        {
            return new PipeConnectException(ex);
        }
    }

    /// <summary>
    /// Server-side counterpart of TryConnect, with the same exception-to-Result handling.
    /// </summary>
    public static async Task<Result<bool, PipeOperationException>> TryWaitForConnection(
        this PipeServerStream server,
        CancellationToken cancellationToken)
    {
        try
        {
            await server.WaitForConnectionAsync(cancellationToken).ConfigureAwait(false);
            return true;
        }
        catch (Exception ex)
        {
            return new PipeConnectException(ex);
        }
    }

    /// <summary>
    /// A typeHash of 0 marks a clean stop, while failures log the exception's type hash. Only
    /// cancellation and IOException call onBroken; other exceptions are returned without it.
    /// </summary>
    public static async Task<Result<Unit, PipeOperationException>> TryWaitForPipeDrain(
        this PipeStream pipe,
        Action<Exception> onBroken,
        PipeType pipeType,
        CancellationToken stopToken)
    {
        try
        {
            PipeTrace.Log.PipeDrainStart(
                pipe.Id,
                pipe is PipeClientStream ? PipePolarity.ClientOut : PipePolarity.ServerOut,
                pipeType);
            await pipe.WaitForPipeDrain(stopToken).ConfigureAwait(false);
            PipeTrace.Log.PipeDrainStop(
                pipe.Id,
                typeHash: 0);
            return Unit.Default;
        }
        catch (TaskCanceledException tcEx)
        {
            PipeTrace.Log.PipeDrainStop(
                pipe.Id,
                tcEx.GetTypeHash());
            onBroken(tcEx);
            return new PipeDrainException(tcEx);
        }
        catch (System.IO.IOException ioex)
        {
            PipeTrace.Log.PipeDrainStop(
                pipe.Id,
                ioex.GetTypeHash());
            onBroken(ioex);
            return new PipeDrainException(ioex);
        }
        catch (Exception ex)
        {
            PipeTrace.Log.PipeDrainStop(
                pipe.Id,
                ex.GetTypeHash());
            return new PipeDrainException(ex);
        }
    }

    /// <summary>
    /// Reads the 4-byte length prefix written by WriteBytesWithLength. For example, bytes 00 00 01
    /// 00 decode to 256.
    /// </summary>
    internal static async Task<int> ReadMessageLength(
        this PipeStream stream,
        CancellationToken ct)
    {
        var intBytes = await stream.Read(4, ct).ConfigureAwait(false);
        return System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(intBytes);
    }

    /// <summary>
    /// Builds one buffer holding the prefix and the payload and sends it in a single Write. For
    /// example, a 10-byte message becomes 14 bytes, starting 00 00 00 0A, with the payload at
    /// offset 4.
    /// </summary>
    internal static async Task WriteBytesWithLength(
        this PipeStream stream,
        byte[] messageEncrypted,
        CancellationToken ct)
    {
        var messageWithLength = messageEncrypted.Length + 4;
        var bytesWithLength = new byte[messageWithLength];
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(bytesWithLength, messageEncrypted.Length);

        Buffer.BlockCopy(messageEncrypted, 0, bytesWithLength, 4, messageEncrypted.Length);

        await stream.Write(bytesWithLength, messageWithLength, ct).ConfigureAwait(false);
    }
}
