using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.Liberation.OS.ContextMenu;
using BrareVan.LorbeRel.Meshnet.App.Messages.FileSharing;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet;

/// <summary>
/// The Explorer "Send with Meshnet" sub-menu on files and folders: one item per peer that takes
/// files, each running the app with the send arguments.
/// </summary>
internal class FileSharingContextMenu : IFileSharingContextMenu
{
    private const string AppName = "LorbeRel";
    private const string SubMenuName = "LorbeRelMeshnetSend";
    private static readonly MenuTarget[] Targets = [MenuTarget.AnyFile, MenuTarget.Directory];
    private readonly IContextMenu _contextMenu;

    public FileSharingContextMenu(IContextMenu contextMenu)
    {
        _contextMenu = contextMenu;
    }

    public async Task DeleteAll()
    {
        foreach (var target in Targets)
        {
            await _contextMenu.SubMenuDelete(target, AppName, SubMenuName).ConfigureAwait(false);
        }
    }

    public async Task ResetContextMenu(MeshnetDevice[] devices, string exeLocation)
    {
        await DeleteAll().ConfigureAwait(false);
        foreach (var target in Targets)
        {
            foreach (var device in devices.Where(x => x.PeerAllowsSendFiles && !string.IsNullOrEmpty(x.DeviceIp)))
            {
                await _contextMenu.SubMenuItemCreateOrUpdate(
                    target,
                    AppName,
                    new MenuInfo(SubMenuName, "Send with Meshnet"),
                    new MenuInfo(device.DeviceIp, device.GetDeviceDisplayName()),
                    $"\"{exeLocation}\" meshnet send --peer {device.DeviceIp} --files \"%1\"").ConfigureAwait(false);
            }
        }
    }
}

/// <summary>Rebuilds or removes the Explorer sub-menu when the peers or the setting change.</summary>
internal class FileSharingContextMenuHandler :
    IEventHandler<MeshnetPeersUpdated>,
    IEventHandler<MeshnetWindowsContextMenuEnabledChanged>
{
    private readonly IFileSharingContextMenu _contextMenu;
    private readonly IMeshnetDeviceRepository _deviceRepository;
    private bool _enabled = true;

    public FileSharingContextMenuHandler(IFileSharingContextMenu contextMenu, IMeshnetDeviceRepository deviceRepository)
    {
        _contextMenu = contextMenu;
        _deviceRepository = deviceRepository;
    }

    public Task Handle(MeshnetPeersUpdated notification, CancellationToken ct) => Reset();

    public Task Handle(MeshnetWindowsContextMenuEnabledChanged notification, CancellationToken ct)
    {
        _enabled = notification.IsEnabled;
        return Reset();
    }

    private async Task Reset()
    {
        if (!OperatingSystem.IsWindows() || !_enabled)
        {
            await _contextMenu.DeleteAll().ConfigureAwait(false);
            return;
        }

        await _contextMenu.ResetContextMenu(await _deviceRepository.GetDevices().ConfigureAwait(false), Environment.ProcessPath ?? string.Empty).ConfigureAwait(false);
    }
}
