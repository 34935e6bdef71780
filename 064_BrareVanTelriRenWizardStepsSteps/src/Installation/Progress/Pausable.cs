/*
 * Pauses asynchronous work and its timing together. Pause stops the stopwatch and makes Wait
 * return a pending task; Resume restarts the stopwatch and completes that task.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress
{
    internal class Pausable : IPausable
    {
        private readonly Stopwatch stopwatch;
        
        public Pausable(Stopwatch stopwatch)
        {
            this.stopwatch = stopwatch;
        }
        
        private TaskCompletionSource<object>? _taskCompletionSource;

        public Task Wait() => _taskCompletionSource is null ? Task.CompletedTask : _taskCompletionSource.Task;

        public void Pause()
        {
            stopwatch.Stop();
            // A repeated Pause keeps the existing source, so earlier and later waiters are
            // released by the same Resume.
            if (_taskCompletionSource == null)
                _taskCompletionSource =
                    new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        public void Resume()
        {
            stopwatch.Start();
            // Without a prior Pause this does nothing; with one, awaiters continue asynchronously
            // rather than on Resume's call stack.
            _taskCompletionSource?.TrySetResult(null);
            _taskCompletionSource = null;
        }
    }
}
