using System.Threading;
using MelranexDivertSharp.MelranexDivert;
using BrareVan.Nat.Interfaces;
using BrareVan.Nat.Mapping;
namespace BrareVan.Nat.Entities;

/// <summary>
/// Holds the two divert handles and their threads, plus flags that tell each loop whether to keep
/// reading.
/// </summary>
public class RunningState
{
    public nint HandleLocalNetwork;
    public nint HandleForwardNetwork;
    public Thread LocalMachineNetworkThread;
    public Thread ForwardThread;
    // Only for HandleLocalNetwork.
    // HandleForwardNetwork and HandleLocalNetwork reads are asynchronous
    // so restarting Network thread may cause forward thread to fail on
    // such case we only invalidate Network thread reads (which is after reup)
    internal bool IsForwardThreadRunning = true;
    internal bool IsNetworkThreadRunning;

    /// <summary>
    /// Flags are cleared before the handles close, so reads that fail after the close find the loop
    /// already told to stop.
    /// </summary>
    public void Stop(RoutingOptions routingOptions)
    {
        routingOptions.Log("Starting to close handles.", MelranexLogLevel.Information);
        IsForwardThreadRunning = false;
        IsNetworkThreadRunning = false;
        CloseAllHandles(routingOptions);
        routingOptions.Log("Finished Threads.", MelranexLogLevel.Information);
    }

    /// <summary>
    /// Stops only the local network side; the forward handle and thread keep running.
    /// </summary>
    public void StopNetworkPacketHandling()
    {
        IsNetworkThreadRunning = false;
        CloseHandle(ref HandleLocalNetwork);
        InterruptThread(LocalMachineNetworkThread);
    }

    /// <summary>
    /// Does nothing for a null or finished thread; interrupt errors are swallowed on purpose.
    /// </summary>
    private static void InterruptThread(Thread? thread)
    {
        if (thread != null && thread.IsAlive)
        {
            try
            {
                thread.Interrupt();
            }
            catch (ThreadStateException)
            {
                // Can be thrown if thread is stopped or not in waitjoinsleep state.
                // Ignoring this because we don't care.
            }
            catch (ThreadInterruptedException)
            {
                // Ignoring
                // This exception can be when we try to interrupt inside of the thread aka. Arrival event.
            }
        }
    }

    /// <summary>
    /// Only sets the flag; the handle and thread are left to the caller.
    /// </summary>
    public void StartNetworkPacketHandling()
    {
        IsNetworkThreadRunning = true;
    }

    private void CloseAllHandles(RoutingOptions routingOptions)
    {
        // Forward handle closes first, then the local one.
        CloseHandle(ref HandleForwardNetwork);
        routingOptions.Log("Closed forward handler.", MelranexLogLevel.Information);
        CloseHandle(ref HandleLocalNetwork);
        routingOptions.Log("Closed network handler.", MelranexLogLevel.Information);
    }

    private static void CloseHandle(ref nint networkHandle)
    {
        // A zero handle is already closed, so repeated calls do nothing.
        if (networkHandle == nint.Zero)
        {
            return;
        }

        // Shutdown comes before close so pending reads end before the handle is freed.
        WinDivert.Shutdown(networkHandle, WinDivertShutdown.Both);
        WinDivert.WinDivertClose(networkHandle);
        // Zeroed so a later close skips it.
        networkHandle = nint.Zero;
    }
}
