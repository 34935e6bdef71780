/*
 * Receives Braze modal messages, drops any whose active page ID matches none of its pages, and
 * shows the rest after mapping them to notification data.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Sdk;
using BrareVan.LorbeRel.BrazeNotifications.Contracts;
using BrareVan.LorbeRel.BrazeNotifications.Mappers;

namespace BrareVan.LorbeRel.BrazeNotifications.Handlers;

internal class ModalNotificationHandler : IModalMessageHandler
{
    private readonly ILogger<ModalNotificationHandler> _logger;
    private readonly IModalNotificationDataMapper _mapper;
    private readonly IBrazeNotificationService _notificationService;

    public ModalNotificationHandler(
        ILogger<ModalNotificationHandler> logger,
        IModalNotificationDataMapper mapper,
        IBrazeNotificationService notificationService)
    {
        _logger = logger;
        _mapper = mapper;
        _notificationService = notificationService;
    }

    public Task HandleModalAsync(
        BrazeWrapper.Sdk.Models.ModalDialogMessage modalDialogData,
        CancellationToken ct)
    {
        // All is true for an empty list, so a modal with no pages is also dropped; e.g. pages 1
        // and 2 with active page 3 are skipped with a warning.
        if (modalDialogData.Pages.All(page => page.PageId != modalDialogData.ActivePageId))
        {
            _logger.LogWarning("Braze modal message has no page to display; notification will not be shown.");
            return Task.CompletedTask;
        }

        _notificationService.Show(_mapper.Map(modalDialogData, ct));
        return Task.CompletedTask;
    }
}
