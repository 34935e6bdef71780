/*
 * Dispatches deep links from Meshnet file-transfer toasts by looking up the link's action in a
 * fixed table of three handlers that publish in-process events. Only the accept path checks the
 * link's origin signature, and only while the feature flag is on. Cancel fires two events without
 * awaiting them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Infrastructure;
using BrareVan.LorbeRel.Meshnet.App.Messages.FileSharing;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Messages;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.App.Launch.DeepLinks
{
    internal class MeshnetToastDeepLinkActionHandler : IDeepLinkHandler
    {
        private readonly IDictionary<string, Func<DeepLink, Task>> _actions;
        private readonly IEventFacade _eventFacade;
        private readonly IDeepLinkOriginValidator _deepLinkOriginValidator;
        private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
        private readonly ILogger<MeshnetToastDeepLinkActionHandler> _logger;

        public MeshnetToastDeepLinkActionHandler(
            IEventFacade eventFacade,
            IDeepLinkOriginValidator originValidator,
            IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
            ILogger<MeshnetToastDeepLinkActionHandler> logger)
        {
            _eventFacade = eventFacade;
            _deepLinkOriginValidator = originValidator;
            _featureConfig = featureConfig;
            _logger = logger;
            _actions = new Dictionary<string, Func<DeepLink, Task>>()
            {
                { "meshnet_accept_file_transfer", HandleMeshnetAcceptFileTransfer },
                { "meshnet_cancel_file_transfer", HandleMeshnetCancelFileTransfer },
                { "meshnet_show_file_transfer_history", HandleMeshnetShowFileTransferHistory }
            };
        }

        public async Task Process(DeepLink deepLinkAction, CancellationToken ct)
        {
            // Unknown actions are silently ignored, and the cancellation token is not passed on to
            // the handlers.
            if (_actions.TryGetValue(deepLinkAction.Action, out Func<DeepLink, Task>? handler))
            {
                await handler(deepLinkAction);
            }
        }

        private async Task HandleMeshnetAcceptFileTransfer(DeepLink deepLinkAction)
        {
            // CurrentValue is read on every call, so the flag follows the current configuration;
            // the signature is checked over the raw query string of the link's Uri.
            if (_featureConfig.CurrentValue.DeeplinkOriginValidationEnabled
                && !await _deepLinkOriginValidator.ValidateSignature(deepLinkAction.Uri.Query))
            {
                // The UnauthorizedAccessException is built only for reporting and is not thrown;
                // the link is then dropped without publishing anything.
                _logger.LogErrorReport(
                    new UnauthorizedAccessException("Meshnet accept file transfer deep link has invalid signature")
                        .StampStackTrace(),
                    "Meshnet accept file transfer deep link has invalid signature");
                return;
            }

            var fileName = deepLinkAction.GetFirstParameter("fileName");
            // A file name marks a single pending transfer to accept; transferId must then be a
            // GUID string, since Guid.Parse throws on a missing or malformed value.
            if (!fileName.IsNullOrEmpty())
            {
                var transferId = deepLinkAction.GetFirstParameter("transferId");
                await _eventFacade.Publish(new DalroFenAcceptFileTransfer(Guid.Parse(transferId), fileName));
            }
            else
            {
                // Without a file name, the preview event is built from the device IP and display
                // name exactly as the link gives them.
                var deviceIp = deepLinkAction.GetFirstParameter("deviceIp");
                var deviceDisplayName = deepLinkAction.GetFirstParameter("deviceDisplayName");
                await _eventFacade.Publish(new FileSharingPreviewFiles(deviceIp, deviceDisplayName));
            }
        }

        private Task HandleMeshnetCancelFileTransfer(DeepLink deepLinkAction)
        {
            var transferId = Guid.Parse(deepLinkAction.GetFirstParameter("transferId"));
            // Neither publish is awaited; both tasks are handed to SafeIgnore with the logger and
            // the handler returns a completed task; transferId is parsed before either event is
            // sent.
            _eventFacade.Publish(new DalroFenCancelTransfer(transferId))
                .SafeIgnore(_logger);
            _eventFacade.Publish(new FileTransferChange(transferId))
                .SafeIgnore(_logger);
            return Task.CompletedTask;
        }

        private Task HandleMeshnetShowFileTransferHistory(DeepLink deepLinkAction)
        {
            return _eventFacade.Publish(new DalroFenShowFileTransferHistory());
        }
    }
}
