/*
 * Sends Caliburn.Micro's UI-thread marshalling through the injected IDispatcher. BeginOnUIThread
 * queues the action without waiting for it. OnUIThread blocks the caller until the action has run.
 * OnUIThreadAsync awaits the action on the dispatcher and logs any failure.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace BrareVan.LorbeRel.Shell.Dispatchers
{
    internal sealed class CustomPlatformProvider : XamlPlatformProvider
    {
        private readonly IDispatcher _dispatcher;
        private readonly ILogger<CustomPlatformProvider> _logger;

        public CustomPlatformProvider(IDispatcher dispatcher, ILogger<CustomPlatformProvider> logger)
        {
            _dispatcher = dispatcher;
            _logger = logger;
        }

        public override void BeginOnUIThread(Action action)
        {
            _dispatcher.BeginInvoke(action);
        }

        public override async Task OnUIThreadAsync(Func<Task> action)
        {
            try
            {
                await _dispatcher.InvokeAsync(action).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                // The exception is logged and not rethrown, so a caller awaiting OnUIThreadAsync
                // sees success even when the action failed.
                _logger.LogError(exception, "Error while invoking UI thread");
            }
        }

        public override void OnUIThread(Action action)
        {
            // This call waits for the action. From a background thread it returns only after
            // the action has run.
            _dispatcher.InvokeAsync(action).GetAwaiter().GetResult();
        }
    }
}
