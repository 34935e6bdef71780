/*
 * Subclass of FileDetailsPopupBaseViewModel that adds no members; its constructor passes the event
 * facade, details model, process launcher, analytics and logger to the base unchanged, differing
 * from its sibling only by type and logger category.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.Shell.Abstractions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Files;

public class FileDetailsPopupSingleResultViewModel : FileDetailsPopupBaseViewModel
{
    public FileDetailsPopupSingleResultViewModel(
        IEventFacade eventFacade,
        FileDetailsItemModel details,
        IProcessLauncher processLauncher,
        IThreatProtectionAnalytics analytics,
        ILogger<FileDetailsPopupSingleResultViewModel> logger)
        : base(eventFacade, details, processLauncher, analytics, logger)
    {
    }
}
