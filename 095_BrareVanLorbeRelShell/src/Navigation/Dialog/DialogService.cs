/*
 * Shows and closes the app's modal dialogs, popups and confirmation dialogs through the window
 * manager, serving two dialog-service interfaces. Modals go through Show. Show records each screen
 * in _showingModals and its view model type in _queuedModals, and a modal whose type is already
 * queued is not shown again. An AsyncLock lets only one modal be displayed at a time while the
 * rest wait. Confirmation dialogs are remembered in _openedDialog and, when accepted, publish an
 * event whose type the dialog supplies. Window-shown notifications from the manager are
 * republished as overlay state change events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Shell.Navigation.Resolver;
using BrareVan.LorbeRel.Shell.Navigation.ViewModel;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Application;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Shell.Navigation.Dialog
{
    internal sealed class DialogService :
        global::LorbeRel.Application.UIServices.Navigation.Dialog.IDialogService,
        BrareVan.LorbeRel.Infrastructure.UI.Abstractions.IDialogService
    {
        /// <summary>
        /// The confirmation dialog that is open at the moment, if any. CloseAllPopups closes it.
        /// </summary>
        private Screen? _openedDialog;
        private readonly IAppWindowManager _appWindowManager;
        private readonly IEventFacade _eventFacade;
        private readonly IViewModelInstanceCreator _viewModelInstanceCreator;
        private readonly ILogger<DialogService> _logger;
        /// <summary>
        /// Held for as long as a modal is displayed, so modals appear one at a time.
        /// </summary>
        private readonly AsyncLock _lock = new();

        public DialogService(
            IAppWindowManager appWindowManager,
            IEventFacade eventFacade,
            IViewModelInstanceCreator viewModelInstanceCreator,
            ILogger<DialogService> logger)
        {
            _appWindowManager = appWindowManager;
            // Every WindowShown raised by the manager is republished through
            // AppWindowManagerOnWindowShown.
            _appWindowManager.WindowShown += AppWindowManagerOnWindowShown;
            _eventFacade = eventFacade;
            _viewModelInstanceCreator = viewModelInstanceCreator;
            _logger = logger;
        }

        /// <summary>
        /// View model types of modals that are waiting for the lock or being displayed; Show uses
        /// it to turn away a second modal of the same type.
        /// </summary>
        private readonly HashSet<ViewModelTypeName> _queuedModals = [];
        /// <summary>
        /// Screen instances passed to Show, which the close methods enumerate.
        /// </summary>
        private readonly HashSet<Screen> _showingModals = [];

        public async Task ShowModal(string name)
        {
            _logger.LogDebug("Initializing modal for `{name}`...", name);
            var item = new ViewModelTypeName(name);
            // The check runs before CreateInstance, so a repeat of a queued type costs no
            // construction. It relies on a name-built ViewModelTypeName equalling the type-built
            // one that Show adds.
            if (_queuedModals.Contains(item))
            {
                _logger.LogDebug("Modal `{name}` is already queued up for display.", name);
                return;
            }

            _logger.LogDebug("Creating instance of `{name}`...", name);
            var screen = _viewModelInstanceCreator.CreateInstance(name);
            await ShowModal(screen);
        }

        public Task ShowModal(Screen screen)
        {
            // Modals are shown with the overlay flag set, while ShowDialog uses the dialog path;
            // both share the same queue and lock.
            return Show(screen, async vm => await _appWindowManager.ShowAsync(vm, true));
        }

        public Task ShowDialog(Screen screen)
        {
            return Show(screen, async vm => await _appWindowManager.ShowDialogAsync(vm));
        }

        private async Task Show(Screen screen, Func<Screen, Task> showScreen)
        {
            var screenTypeName = screen.GetType().Name;
            _logger.LogDebug("Preparing modal `{name}` for showing...", screenTypeName);
            var modalType = new ViewModelTypeName(screen.GetType());
            _showingModals.Add(screen);
            // Add returns false when a modal of this type is already queued, and then this call
            // returns at once without showing anything.
            if (!_queuedModals.Add(modalType))
            {
                _logger.LogDebug("Unable to queue up modal `{name}`.", screenTypeName);
                return;
            }

            _logger.LogDebug("Acquiring modal lock...");
            // The wait for the lock cannot be cancelled, so a modal waits until every modal ahead
            // of it has closed.
            using (await _lock.LockAsync(CancellationToken.None))
            {
                _logger.LogInformation("Showing modal `{name}`.", screenTypeName);
                await showScreen(screen);
                _logger.LogDebug("Modal `{name}` has been closed, cleaning up.", screenTypeName);
                // Removing the type once the screen has closed lets a modal of the same type be
                // shown again.
                _queuedModals.Remove(modalType);
                _showingModals.Remove(screen);
            }

            _logger.LogDebug("Done with modal `{name}`", screenTypeName);
        }

        public async Task ShowPopup(string name)
        {
            _logger.LogInformation("Showing popup `{name}`.", name);
            var screen = _viewModelInstanceCreator.CreateInstance(name);
            // Popups skip the queue and the lock and show at once without the overlay. They are
            // not tracked, so CloseAllPopups and ClosePopups never reach them; a null instance is
            // silently skipped by ShowScreen.
            await ShowScreen(screen, shouldShowOverlay: false);
        }

        public async Task ShowPopup(Screen screen)
        {
            _logger.LogInformation("Showing popup `{name}`.", screen.GetType().Name);
            await ShowScreen(screen, shouldShowOverlay: false);
        }

        public async Task<ConfirmationDialogResult> ShowCustomConfirmationDialog(
            BaseMessageBoxViewModel screen)
        {
            _logger.LogInformation("Showing custom confirmation dialog `{name}`.", screen.GetType().Name);
            // Kept only while the dialog is open, so CloseAllPopups can close it.
            _openedDialog = screen;
            await _appWindowManager.ShowDialogAsync(screen);

            // The action runs only after the dialog closes, and only on Accept. A message box that
            // is not a ConfirmationDialogViewModel becomes null through the as cast and publishes
            // nothing.
            if (screen.Result == ConfirmationDialogResult.Accept)
            {
                await InvokeAction(screen as ConfirmationDialogViewModel);
            }

            _openedDialog = null;
            return screen.Result;
        }

        public async Task<ConfirmationDialogResult> ShowCustomConfirmationDialog(BrareVan.LorbeRel.Infrastructure.UI.Abstractions.BaseMessageBoxViewModel screen)
        {
            _logger.LogInformation("Showing custom confirmation dialog `{name}`.", screen.GetType().Name);
            // When the message box is not a Screen, the cast leaves _openedDialog null, and
            // CloseAllPopups then has nothing to close.
            _openedDialog = screen as Screen;
            await _appWindowManager.ShowDialogAsync(screen);

            if (screen.Result == ConfirmationDialogResult.Accept)
            {
                await InvokeAction(screen as BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ConfirmationDialogViewModel);
            }

            _openedDialog = null;
            return screen.Result;
        }

        public async Task CloseAllPopups()
        {
            if (_openedDialog is not null)
            {
                await _openedDialog.TryCloseAsync();
                _openedDialog = null;
            }

            // Closing a modal can finish its Show call, which removes it from _showingModals, so
            // this loop enumerates a copy of the set.
            foreach (var showingModal in _showingModals.ToList())
            {
                await showingModal.TryCloseAsync();
            }
        }

        public async Task ClosePopups(params Type[] viewModelTypes)
        {
            // Matching uses the exact runtime type, so subclasses of a listed type are left open.
            // The matches are copied before any screen starts closing.
            var modalsToClose = _showingModals.Where(showingModal => viewModelTypes.Contains(showingModal.GetType())).ToList();
            foreach (var modal in modalsToClose)
            {
                await modal.TryCloseAsync();
            }
        }

        /// <summary>
        /// Action holds a type. Activator.CreateInstance builds it with its parameterless
        /// constructor and publishes the new instance as an event; a type without such a
        /// constructor throws here, after the dialog has already closed.
        /// </summary>
        private async Task InvokeAction(ConfirmationDialogViewModel? screen)
        {
            if (screen?.Action is null)
            {
                return;
            }

            await _eventFacade.Publish(Activator.CreateInstance(screen.Action));
        }

        private async Task InvokeAction(BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ConfirmationDialogViewModel? screen)
        {
            if (screen?.Action is null)
            {
                return;
            }

            await _eventFacade.Publish(Activator.CreateInstance(screen.Action));
        }

        public Task<ConfirmationDialogResult> ShowConfirmationDialog(
            string title,
            string message,
            string yesButtonText,
            string noButtonText,
            string tertiaryButtonText = "",
            bool isLarge = false,
            string analyticsViewName = "",
            ConnectionSource? formReference = null)
        {
            var dialog = new ConfirmationDialogViewModel(
                title,
                message,
                yesButtonText,
                noButtonText,
                tertiaryButtonText,
                isLarge);

            // The analytics event goes out only when a view name is given, and it is not awaited.
            // formReference may be null and is passed to ConnectionSourceToString as it is.
            if (!analyticsViewName.IsNullOrEmpty())
            {
                _eventFacade.PublishAndForget(new AnalyticsEvent(
                    UIAnalyticItemType.Popup,
                    analyticsViewName,
                    formReference.ConnectionSourceToString()));
            }

            return ShowCustomConfirmationDialog(dialog);
        }

        public async
        Task<BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.ConfirmationDialogWithCheckBoxResult>
        ShowConfirmationDialogWithCheckBox(
            BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.DialogPropertiesWithCheckBox properties)
        {
            var dialog = new ConfirmationDialogWithCheckBoxViewModel(properties);
            await ShowCustomConfirmationDialog(dialog);
            // Both values are read after the dialog has closed, pairing the chosen result with the
            // final checkbox state.
            return new(dialog.Result, dialog.CheckboxChecked);
        }

        private async Task ShowScreen(Screen? screen, bool shouldShowOverlay)
        {
            if (screen is null)
            {
                return;
            }

            await _appWindowManager.ShowAsync(screen, shouldShowOverlay);
        }

        private void AppWindowManagerOnWindowShown(
            object? sender,
            WindowShownEventArgs e) =>
            _eventFacade.PublishAndForget(new OverlayStateChangeRequested(e.ShouldShowOverlay));
    }
}
