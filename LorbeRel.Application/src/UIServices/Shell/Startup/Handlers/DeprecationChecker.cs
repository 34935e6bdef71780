using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Messages.Dialog;
using DialogServiceType = LorbeRel.Core.Enums.DialogService;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

/// <summary>
/// Fails the step (and shows the "app deprecated" dialog) when this version may no longer be used.
/// </summary>
public class DeprecationChecker(IAppDeprecationService deprecationService, IEventFacade eventFacade) : IStartupViewHandler
{
    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        if (!await deprecationService.DeprecationCheck())
        {
            return true;
        }

        await eventFacade.Publish(new ModalDialogShowRequested(DialogServiceType.AppDeprecatedDialog), cancellationToken);
        return false;
    }
}
