using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.App.ViewModels;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Messages;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.InviteModals.InviteDeviceModal;
using LorbeRel.Application.UIServices.Navigation.Dialog;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet;

/// <summary>Shows the invite-a-device modal when a screen asks for it.</summary>
internal class MeshnetPopupHandler : IUiEventHandler<ShowMeshnetInviteModal>
{
    private readonly IServiceProvider _provider;
    private readonly IDialogService _dialogService;

    public MeshnetPopupHandler(IServiceProvider provider, IDialogService dialogService)
    {
        _provider = provider;
        _dialogService = dialogService;
    }

    public Task Handle(ShowMeshnetInviteModal message, CancellationToken ct) =>
        _dialogService.ShowModal(ActivatorUtilities.CreateInstance<MeshnetInviteDeviceModalViewModel>(_provider));
}

/// <summary>Shows the review popup of the transfers one peer offers.</summary>
internal class FileSharingDialogHandler : IUiEventHandler<ShowFileSharingDialog>
{
    private readonly FileSharingReviewViewModel _review;
    private readonly IDialogService _dialogService;

    public FileSharingDialogHandler(FileSharingReviewViewModel review, IDialogService dialogService)
    {
        _review = review;
        _dialogService = dialogService;
    }

    public Task Handle(ShowFileSharingDialog message, CancellationToken ct)
    {
        _review.DeviceIp = message.DeviceIp;
        return _dialogService.ShowPopup(_review);
    }
}
