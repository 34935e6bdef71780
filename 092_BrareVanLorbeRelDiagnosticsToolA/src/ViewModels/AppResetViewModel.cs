/*
 * Lets a reset run without being started twice at once. AppBusyMessage carries a busy flag through
 * the event aggregator. AppReset publishes busy, runs BridaLiaReset.Reset on a thread-pool thread,
 * and always publishes not-busy afterwards. On receiving either message, the view model sets
 * CanAppReset to the opposite of the flag, which disables or re-enables the reset action.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Caliburn.Micro;
using BrareVan.LorbeRel.DiagnosticsTool.Logic.Diagnostics;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels
{
    public class AppBusyMessage
    {
        public AppBusyMessage(bool isBusy)
        {
            IsBusy = isBusy;
        }

        public bool IsBusy { get; }
    }

    public class AppResetViewModel : Screen, IHandle<AppBusyMessage>
    {
        private readonly BridaLiaReset _appReset;
        private readonly IEventAggregator _eventAggregator;
        private bool _canAppReset;

        public AppResetViewModel(BridaLiaReset appReset, IEventAggregator eventAggregator)
        {
            _appReset = appReset;
            _eventAggregator = eventAggregator;
            _canAppReset = true;
        }

        public bool CanAppReset
        {
            get => _canAppReset;
            // Set raises property-changed, so a control bound to the CanAppReset guard is
            // re-evaluated and enabled or disabled.
            set => Set(ref _canAppReset, value, nameof(CanAppReset));
        }

        /// <summary>
        /// async void because Caliburn.Micro invokes it as an action; the busy-false message is
        /// sent even if Reset throws, so the action is enabled again.
        /// </summary>
        public async void AppReset()
        {
            await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(true));
            try
            {
                // Running on the thread pool keeps the UI thread responsive while Reset works; its
                // return value is not used.
                await Task.Run(() =>
                {
                    return _appReset.Reset();
                });
            }
            catch (Exception)
            {
                // An exception must not escape the async void action.
            }
            finally
            {
                await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(false));
            }
        }

        public async Task HandleAsync(AppBusyMessage message, CancellationToken cancellationToken)
        {
            // For example, AppBusyMessage(true) sets CanAppReset to false, and
            // AppBusyMessage(false) sets it back to true.
            CanAppReset = !message.IsBusy;

            await Task.CompletedTask;
        }
    }
}
