/*
 * Runs a background thread that asks Windows, through NotifyAddrChange, to signal an event when an
 * IP address changes, and invokes AddrChangedEvent each time. The thread waits on two auto-reset
 * events: one for the address change and one for the stop request set by Stop. It re-registers as
 * long as the configuration reports the forward thread running. Start stops any running thread
 * first; the constructor calls Start and the finalizer calls Stop.
 */
using System.Runtime.InteropServices;

namespace BrareVan.Nat.NetworkNotifications;

public class NetworkInterfacesNotifier
{
    internal Action AddrChangedEvent;

    private readonly NatConfiguration _natConfiguration;

    private volatile Thread _theThread;

    /// <summary>
    /// Order matters: the index WaitAny returns is read as 0 for a change and 1 for stop.
    /// </summary>
    private readonly WaitHandle[] _events =
    [
        new AutoResetEvent(false), // NetworkChangeEvent
        new AutoResetEvent(false) // StopEvent
    ];

    public NetworkInterfacesNotifier(NatConfiguration natConfiguration)
    {
        _natConfiguration = natConfiguration;
        _theThread = null;
        Start();
    }

    ~NetworkInterfacesNotifier()
    {
        Stop();
    }

    private AutoResetEvent AddrChangeEvent => (AutoResetEvent)_events[0];

    private AutoResetEvent StopEvent => (AutoResetEvent)_events[1];

    public void Start()
    {
        Stop();
        _theThread = new Thread(ThreadProc) { Name = "NetworkInterfacesNotifier" };
        _theThread.Start();
    }

    public void Stop()
    {
        if (_theThread is not { IsAlive: true })
        {
            return;
        }
        StopEvent!.Set();
        // Waits for the thread to exit before clearing it, so Start never leaves two threads
        // running.
        _theThread.Join();
        _theThread = null;
    }

    private void ThreadProc()
    {
        var overlapped = new NativeOverlapped();
        var handle = IntPtr.Zero;

        overlapped.EventHandle = AddrChangeEvent!.SafeWaitHandle.DangerousGetHandle();
        while (_natConfiguration.Running.IsForwardThreadRunning)
        {
            // issue a new request
            var ret = NotifyAddrChange(ref handle, ref overlapped);
            // 997 is ERROR_IO_PENDING, the expected result when the request is queued with an
            // overlapped event.
            if (ret == 997)
            {
                if (WaitHandle.WaitAny(_events) == 0)
                {
                    try
                    {
                        // Exceptions from the handler are swallowed, so a failing handler does not
                        // end the watch.
                        AddrChangedEvent?.Invoke();
                    }
                    catch (Exception _)
                    {
                        // Ignored
                    }
                }
                else
                {
                    // Stop was signaled, so the pending request is cancelled before the thread
                    // leaves.
                    CancelIPChangeNotify(ref overlapped);
                    break;
                }
            }
            else
            {
                throw new Exception("Failed to register for notification. " + ret);
            }

            Thread.Sleep(200);
        }
    }

    [DllImport("Iphlpapi.dll", SetLastError = true)]
    private static extern uint NotifyAddrChange(ref IntPtr handle, ref NativeOverlapped overlapped);

    [DllImport("Iphlpapi.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool CancelIPChangeNotify(ref NativeOverlapped notifyOverlapped);
}
