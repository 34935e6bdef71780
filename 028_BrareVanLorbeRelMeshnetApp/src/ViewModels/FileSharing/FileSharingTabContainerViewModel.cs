/*
 * Hosts the new-transfer and history screens as tabs, with one active at a time. Messages switch
 * the tabs: ShowFileSharingHistory arrives through the handler interface, while
 * ShowFileSharingNewTransferWindow is subscribed in the constructor on the shell synchronization
 * context. NotifyUserJourneyAction logs which tab is active.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Meshnet.App.Messages.FileSharing;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Messages;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Application.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;

internal class FileSharingTabContainerViewModel :
    Conductor<Screen>.Collection.OneActive,
    IUiEventHandler<ShowFileSharingHistory>
{
    private readonly FileSharingHistoryViewModel _historyViewModel;
    private readonly FileSharingNewTransferViewModel _newTransferViewModel;
    private readonly ILogger<FileSharingTabContainerViewModel> _logger;

    public FileSharingTabContainerViewModel(
        FileSharingNewTransferViewModel newTransferViewModel,
        FileSharingHistoryViewModel historyViewModel,
        IEventFacade eventFacade,
        ILogger<FileSharingTabContainerViewModel> logger)
    {
        _historyViewModel = historyViewModel;
        _newTransferViewModel = newTransferViewModel;
        _logger = logger;
        this.EnableActiveItemSynchronization(newTransferViewModel);
        eventFacade.Subscribe<ShowFileSharingNewTransferWindow>(Handle, ShellSynchronizationContext.Current);
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The tab order follows this array: new transfer first, then history.
        Items.AddRange(new Screen[] { _newTransferViewModel, _historyViewModel });
        return base.OnInitializeAsync(cancellationToken);
    }

    public Task Handle(ShowFileSharingHistory notification, CancellationToken cancellationToken)
    {
        // With a one-active conductor, activating this screen deactivates the tab that was shown
        // before.
        return ActivateItemAsync(_historyViewModel, cancellationToken);
    }

    public Task Handle(ShowFileSharingNewTransferWindow notification, CancellationToken cancellationToken)
    {
        return ActivateItemAsync(_newTransferViewModel, cancellationToken);
    }

    public void NotifyUserJourneyAction()
    {
        // Nothing is logged while the container itself is inactive.
        if (!IsActive)
        {
            return;
        }

        // Any other active item, or none, logs nothing.
        switch (ActiveItem)
        {
            case FileSharingNewTransferViewModel:
                _logger.LogUserJourneyEvent("FileSharingNewTransferTabClicked");
                return;

            case FileSharingHistoryViewModel:
                _logger.LogUserJourneyEvent("FileSharingHistoryTabClicked");
                return;
        }
    }
}
