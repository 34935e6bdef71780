/*
 * Carries out file sends requested from the command line. Both send events first pass the same
 * check: Meshnet and file sharing must be enabled in the feature configuration, and the path must
 * name an existing file or directory. Failed checks are only logged. A plain send then opens the
 * file-sharing page on the dispatcher. A send to a named peer also needs Meshnet to be On and a
 * known device, and then publishes a SendFileMessage for that device's IP.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Settings;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Application.UIServices.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.Launch
{
    internal class MeshnetCLISendHandler
        : IEventHandler<MeshnetSend>,
        IEventHandler<MeshnetSendToPeer>
    {
        private readonly IMeshnetDeviceRepository _deviceRepository;
        private readonly IMeshnetService _meshnetService;
        private readonly IEventFacade _eventFacade;
        private readonly INavigator _navigator;
        private readonly IDispatcher _dispatcher;
        private readonly ILogger _log;
        private readonly IOptionsMonitor<MeshnetFeatureConfig> _meshnetFeatureConfig;

        public MeshnetCLISendHandler(IMeshnetDeviceRepository deviceRepository,
                                    IMeshnetService meshnetService,
                                    IEventFacade eventFacade,
                                    INavigator navigator,
                                    IDispatcher dispatcher,
                                    ILogger<MeshnetCLISendHandler> logger,
                                    IOptionsMonitor<MeshnetFeatureConfig> meshnetFeatureConfig)
        {
            _deviceRepository = deviceRepository;
            _meshnetService = meshnetService;
            _eventFacade = eventFacade;
            _navigator = navigator;
            _dispatcher = dispatcher;
            _log = logger;
            _meshnetFeatureConfig = meshnetFeatureConfig;
        }

        public async Task Handle(MeshnetSendToPeer meshSend, CancellationToken ct)
        {
            if (!await IsSendValid(meshSend, ct))
                return;

            var meshnetState = await _meshnetService.GetMeshnetState();
            // Only the On state is accepted; any other MeshnetState value stops the send with an
            // error log.
            if (meshnetState != MeshnetState.On)
            {
                _log.LogError("Meshnet must be turned on when sending file to specific peer - cannot initiate file transfer to {MagicDNS}", meshSend.MagicDns);
                return;
            }

            // The lookup uses the peer name from the command line; null means the repository knows
            // no matching device.
            var device = _deviceRepository.GetDeviceByMagicDNS(meshSend.MagicDns);
            if (device == null)
            {
                _log.LogError("Device '{MagicDNS}' could not be found - cannot initiate file transfer", meshSend.MagicDns);
                return;
            }

            // The message carries a one-element path array and is tagged with the Cli source; the
            // cancellation token is passed on to Publish.
            await _eventFacade.Publish(new SendFileMessage(
                device.DeviceIp,
                new[] { meshSend.FullPath },
                SendFileMessage.SourceType.Cli), ct);
        }

        public async Task Handle(MeshnetSend meshSend, CancellationToken ct)
        {
            if (!await IsSendValid(meshSend, ct))
                return;

            // Unlike the peer path, this path has no Meshnet state check; navigation runs through
            // the dispatcher with the caller's token.
            await _dispatcher.InvokeAsync(() => _navigator.NavigateToFileSharing(ct), ct);
        }

        private async Task<bool> IsSendValid(IMeshnetSend meshSend, CancellationToken ct)
        {
            // CurrentValue is read each time, so the check follows the current configuration, and
            // both flags must be true.
            if (!_meshnetFeatureConfig.CurrentValue.IsEnabled ||
                !_meshnetFeatureConfig.CurrentValue.IsFileSharingEnabled)
            {
                _log.LogError(@$"Both Meshnet and FileSharing must be enabled in order to send files - cannot initiate file transfer");
                return false;
            }

            // A path that is neither an existing file nor an existing directory is rejected.
            if (!File.Exists(meshSend.FullPath) && !Directory.Exists(meshSend.FullPath))
            {
                // The doubled braces in the interpolated string produce a literal {FullPath}
                // placeholder, which the logger fills from the argument.
                _log.LogError(@$"'{{FullPath}}' does not point to a valid file or a directory - cannot initiate file transfer", meshSend.FullPath);
                return false;
            }

            return true;
        }
    }
}
