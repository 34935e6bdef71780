/*
 * Runs a named-pipe server for one process id that keeps accepting clients until cancelled,
 * keeping each accepted connection only until its client leaves or the read fails. The accept loop
 * makes a fresh server instance for every connection, records it in a shared concurrent dictionary
 * together with a reclaim task, and spaces accepts by a minimum interval. Each reclaim task
 * removes and disposes its own entry. On shutdown the loop disposes whatever streams remain and
 * awaits their tasks, then rethrows any failure that was not caused by cancellation. On Windows
 * the pipe gets an access list.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.States.Processes.Controller;
internal static class NamedPipesLogic
{
    /// <summary>
    /// The name depends only on the pid, so pid 4242 gives "brarevan-pid-4242" and a client that
    /// knows the pid can build it.
    /// </summary>
    public static string FormatPipeName(int pid) => $"brarevan-pid-{pid}";

    /// <summary>
    /// Serves both as the minimum spacing between successful accepts and as the retry delay after a
    /// failed one.
    /// </summary>
    private static readonly TimeSpan _minAcceptInterval = TimeSpan.FromMilliseconds(25);

    public static async Task RunNamedServer(int pid, CancellationToken ct)
    {
        // An access control that allows all authenticated users
        // access to an instance of NamedPipeServerStream.
        // Pipe ACLs exist on Windows only; elsewhere the pipe is a plain one.
        var pipeSecurity = OperatingSystem.IsWindows() ? GetDefaultSecurity() : null;

        // The accept loop adds entries while reclaim tasks remove their own entries concurrently,
        // so a concurrent dictionary is used.
        var connections = new ConcurrentDictionary<NamedPipeServerStream, Task>();
        var previousAcceptTimestamp = 0L;
        // A non-cancellation failure is held here so that connection cleanup in the finally block
        // runs before it is rethrown.
        Exception? operationException = null;
        // As every accept operation requires creating a new instance of
        // NamedPipeServerStream, the process has to ensure that previously
        // accepted connections do not keep the original named pipe
        // instance lingering on the system for longer than is required.
        try
        {
            while (!ct.IsCancellationRequested)
            {
                NamedPipeServerStream? serverStream = null;
                try
                {
                    serverStream = CreateNamedPipe(pid, pipeSecurity);

                    await serverStream.WaitForConnectionAsync(ct).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // The failed instance is disposed first. On cancellation the original
                    // exception is rethrown with its stack and then swallowed by the outer filter.
                    // Otherwise the loop waits before retrying, so a persistent failure does not
                    // spin.
                    await DisposeSafely(serverStream).ConfigureAwait(false);

                    if (ct.IsCancellationRequested)
                    {
                        // If cancellation was requested finish immediately.
                        ExceptionDispatchInfo.Capture(ex).Throw();
                    }

                    await Task.Delay(_minAcceptInterval, ct).ConfigureAwait(false);
                    continue;
                }

                // The stream is registered before the back-off so that shutdown can still dispose
                // it.
                connections[serverStream] = ReclaimWhenClientLeavesAsync(serverStream, connections, ct);

                // If the previous accept was 10 ms ago, this waits the remaining 15 ms.
                await WaitForBackOffInterval(previousAcceptTimestamp, ct).ConfigureAwait(false);
                previousAcceptTimestamp = Stopwatch.GetTimestamp();
                serverStream = null;
            }
        }
        catch (Exception) when (ct.IsCancellationRequested)
        {
        }
        catch (Exception ex)
        {
            operationException = ex;
        }
        finally
        {
            // A snapshot is taken because reclaim tasks remove entries while this runs. Disposing
            // a stream ends its pending read, which lets its task finish.
            var connectionSnapshot = connections.ToArray();
            foreach (var connection in connectionSnapshot)
            {
                await DisposeSafely(connection.Key).ConfigureAwait(false);
            }

            await Task.WhenAll(Array.ConvertAll(connectionSnapshot, connection => connection.Value)).ConfigureAwait(false);

            if (operationException is not null)
            {
                ExceptionDispatchInfo.Capture(operationException).Throw();
            }
        }
    }

    internal static async Task WaitForBackOffInterval(long previousAcceptTimestamp, CancellationToken ct)
    {
        // Zero means no earlier accept, so the first connection is not delayed.
        if (previousAcceptTimestamp == 0)
        {
            return;
        }

        var backOffTime = _minAcceptInterval - Stopwatch.GetElapsedTime(previousAcceptTimestamp);
        if (backOffTime > TimeSpan.Zero)
        {
            await Task.Delay(backOffTime, ct).ConfigureAwait(false);
        }
    }

    private static async Task ReclaimWhenClientLeavesAsync(
        NamedPipeServerStream serverStream,
        ConcurrentDictionary<NamedPipeServerStream, Task> connections,
        CancellationToken ct)
    {
        try
        {
            var cleanupBuffer = new byte[1];
            // This read completes only when the client disconnects, sends a byte, cancellation
            // fires or the stream is disposed, and every one of those outcomes leads to the
            // cleanup below.
            await serverStream.ReadAsync(cleanupBuffer, ct).ConfigureAwait(false);
            // Leaking named pipe objects is not cool when is it is known that
            // clients can simply take the pipe name from the process
            // and connect to it at any time.
            // Dispose of any backing system objects when to handled can be
            // disposed of.
        }
        catch
        {
        }
        finally
        {
            // The entry is removed before disposal, so shutdown no longer sees streams that clean
            // up by themselves.
            connections.TryRemove(serverStream, out _);
            await DisposeSafely(serverStream).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Exceptions from disposal are swallowed so that one faulty stream cannot stop the cleanup of
    /// the others.
    /// </summary>
    private static async Task DisposeSafely(NamedPipeServerStream? stream)
    {
        if (stream is null)
        {
            return;
        }

        try
        {
            await stream.DisposeAsync().ConfigureAwait(false);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Allowing the maximum number of instances lets the listening instance coexist with every
    /// connected one under the same name.
    /// </summary>
    private static NamedPipeServerStream CreateNamedPipe(int pid, PipeSecurity? pipeSecurity)
        => pipeSecurity is null
            ? new NamedPipeServerStream(FormatPipeName(pid), PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 0, 0)
            : NamedPipeServerStreamAcl.Create(
            FormatPipeName(pid),
            PipeDirection.InOut,
            NamedPipeServerStream.MaxAllowedServerInstances,
            PipeTransmissionMode.Byte,
            PipeOptions.Asynchronous,
            0,
            0,
            pipeSecurity,
            HandleInheritability.None);

    /// <summary>
    /// Authenticated users and LocalSystem may read and write. Only the current user, or
    /// LocalSystem if the current user has no SID, may create new instances of the pipe name.
    /// </summary>
    private static PipeSecurity GetDefaultSecurity()
    {
        var pipeSecurity = new PipeSecurity();

        pipeSecurity.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null), PipeAccessRights.ReadWrite, AccessControlType.Allow));
        pipeSecurity.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null), PipeAccessRights.ReadWrite, AccessControlType.Allow));
        pipeSecurity.AddAccessRule(new PipeAccessRule(WindowsIdentity.GetCurrent().User ?? new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null), PipeAccessRights.CreateNewInstance, AccessControlType.Allow));

        return pipeSecurity;
    }
}
