/*
 * Implements a one-way gate: Wait blocks the calling thread until Release sets the event. After
 * that, every later Wait returns at once, and repeat Release calls do nothing.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions;

namespace BrareVan.LorbeRel.Shell.DeepLinks;

internal class AppReadyWaiter : IAppReadyWaiter
{
    private readonly ManualResetEvent _manualResetEvent = new ManualResetEvent(false);
    private bool _appReady;

    public async Task Wait()
    {
        if (!_appReady)
        {
            _manualResetEvent.WaitOne();
        }
        await Task.CompletedTask;
    }

    public async Task Release()
    {
        if (!_appReady)
        {
            _manualResetEvent.Set();
            _appReady = true;
        }
        await Task.CompletedTask;
    }
}
