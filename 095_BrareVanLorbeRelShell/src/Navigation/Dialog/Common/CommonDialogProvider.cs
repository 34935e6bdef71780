/*
 * Turns common dialog options into modal dialogs. Show matches the options' runtime type.
 * Never-subscribed and not-subscribed options each get a new view model, built from the event
 * facade and the options' reference; the not-subscribed one also takes the email. Both are shown
 * modally through the dialog service, and any other options type only logs a warning.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;
using LorbeRel.Application.ViewModels.Dialog;

namespace BrareVan.LorbeRel.Shell.Navigation.Dialog.Common;

internal class CommonDialogProvider : ICommonDialogProvider
{
    private readonly IDialogService _dialogService;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<CommonDialogProvider> _logger;

    public CommonDialogProvider(IDialogService dialogService, IEventFacade eventFacade, ILogger<CommonDialogProvider> logger)
    {
        _dialogService = dialogService;
        _eventFacade = eventFacade;
        _logger = logger;
    }

    /// <summary>
    /// The returned task is the dialog service's ShowModal task, so awaiting Show waits for as long
    /// as ShowModal does.
    /// </summary>
    public Task Show(ICommonDialogOptions dialogOptions) => dialogOptions switch
    {
        NeverSubscribedDialogOptions neverOptions =>
            _dialogService.ShowModal(new NeverSubscribedUserViewModel(_eventFacade, neverOptions.FromReference)),

        NotSubscribedDialogOptions notOptions =>
            _dialogService.ShowModal(new NotSubscribedUserViewModel(_eventFacade, notOptions.FromReference, notOptions.Email)),

        _ => DefaultActionShow(dialogOptions)
    };

    /// <summary>
    /// Returns a completed task, so callers cannot tell from the result that no dialog appeared;
    /// only the warning log shows it.
    /// </summary>
    private Task DefaultActionShow(ICommonDialogOptions dialogOptions)
    {
        _logger.LogWarning("Could not show a dialog for '{Type}'", dialogOptions.GetType().Name);
        return Task.CompletedTask;
    }
}
