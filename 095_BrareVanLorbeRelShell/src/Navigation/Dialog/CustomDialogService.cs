/*
 * Handles ModalDialogShowRequested events by choosing a modal dialog from the event's dialog-type
 * enum and showing it through the dialog service. Some dialogs are opened by view model name, and
 * others by building a view model with the injected services. The dedicated IP and dedicated
 * server expiry dialogs also read a preloaded flag from the event's CustomObject. Showing is
 * started but never awaited, so the handler returns before any dialog closes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.Dialog;
using LorbeRel.Application.ViewModels.Servers.ServerList.Search;
using DialogServiceType = LorbeRel.Core.Enums.DialogService;
using LorbeRel.Core.Messages.Dialog;

namespace BrareVan.LorbeRel.Shell.Navigation.Dialog
{
    internal sealed class CustomDialogService : IEventHandler<ModalDialogShowRequested>
    {
        private readonly IDialogService _dialogService;
        private readonly IEventFacade _eventFacade;
        private readonly ICommandFactory _commandFactory;
        private readonly IBrowser _browser;
        private readonly ITrustPassUrlProvider _trustPassUrlProvider;
        private readonly ILocalizedUrlProvider _localizedUrlProvider;
        private readonly IOptionsMonitor<DedicatedServerSettings> _dedicatedServerSettings;

        public CustomDialogService(
            IDialogService dialogService,
            IEventFacade eventFacade,
            ICommandFactory commandFactory,
            IBrowser browser,
            ITrustPassUrlProvider trustPassUrlProvider,
            ILocalizedUrlProvider localizedUrlProvider,
            IOptionsMonitor<DedicatedServerSettings> dedicatedServerSettings)
        {
            _dialogService = dialogService;
            _eventFacade = eventFacade;
            _commandFactory = commandFactory;
            _browser = browser;
            _trustPassUrlProvider = trustPassUrlProvider;
            _localizedUrlProvider = localizedUrlProvider;
            _dedicatedServerSettings = dedicatedServerSettings;
        }

        /// <summary>
        /// Returns a completed task as soon as the dialog has been started. An unmapped enum value
        /// throws synchronously from this call, before any task is returned.
        /// </summary>
        public Task Handle(ModalDialogShowRequested notification, CancellationToken cancellationToken)
        {
            SelectViewModel(notification);
            return Task.CompletedTask;
        }

        private void SelectViewModel(ModalDialogShowRequested notification)
        {
            switch (notification.DialogServiceEnum)
            {
                case DialogServiceType.AppDeprecatedDialog:
                    // The ShowModal task goes to SafeIgnore instead of being awaited, so
                    // SelectViewModel does not wait for the dialog to close.
                    _dialogService.ShowModal("AppDeprecatedViewModel").SafeIgnore();
                    break;
                case DialogServiceType.NotSubscribedTpStandaloneUserDialog:
                    _dialogService.ShowModal(new NotSubscribedTpStandaloneUserViewModel(_eventFacade))
                        .SafeIgnore();
                    break;
                case DialogServiceType.NoAssignedDedicatedIpDialog:
                    _dialogService.ShowModal("NoAssignedDedicatedIpViewModel").SafeIgnore();
                    break;
                case DialogServiceType.DedicatedIpExpiredDialog:
                    _dialogService.ShowModal(new DedicatedIpExpiredViewModel(
                            _eventFacade,
                            _commandFactory,
                            notification.CustomObject is bool isPreloaded && isPreloaded)
                    ).SafeIgnore();
                    break;
                case DialogServiceType.DedicatedServerExpiredDialog:
                    _dialogService.ShowModal(new DedicatedServerExpiredViewModel(
                            _eventFacade,
                            _commandFactory,
                            _browser,
                            _trustPassUrlProvider,
                            _localizedUrlProvider,
                            _dedicatedServerSettings,
                            notification.CustomObject is bool isServerPreloaded && isServerPreloaded)
                    ).SafeIgnore();
                    break;
                default:
                    // Any enum value without a case here throws, including members added to the
                    // enum later.
                    throw new Exception("ModalDialogShowRequested enum mapping not found");
            }
        }
    }
}
