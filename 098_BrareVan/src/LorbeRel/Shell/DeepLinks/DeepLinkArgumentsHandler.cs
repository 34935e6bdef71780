using System;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Common;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Messages.DeepLink;

namespace BrareVan.LorbeRel.Shell.DeepLinks;

/// <summary>
/// The app is started with a deep link (the browser's "lorberel://login?..." after signing in, a
/// toast's link) as its argument: each such argument is called as a deep link, handled once the
/// app is ready.
/// </summary>
internal class DeepLinkArgumentsHandler(IEventFacade eventFacade) : IOnInvokeWithArgs
{
    public async Task OnInvoke(IStartupArgumentsAccessor argAccessor)
    {
        foreach (var argument in argAccessor.ArgumentsCommandLine
                     .Where(a => a.StartsWith(Consts.DeepLinkProtocol, StringComparison.OrdinalIgnoreCase)))
        {
            if (Uri.TryCreate(argument, UriKind.Absolute, out var uri))
            {
                await eventFacade.Publish(new DeepLinkCalled(uri));
            }
        }
    }
}
