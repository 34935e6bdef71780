/*
 * Reacts to a process invocation by parsing the command line as MeshnetArgs and turning the result
 * into an action. The --more-devices option opens the file-sharing page on the dispatcher. A
 * --send value publishes a send event, which is targeted at a peer when a peer name was given.
 * When the parser returns null, nothing happens.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Application.UIServices.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace BrareVan.LorbeRel.Meshnet.App.Launch
{
    internal class MeshnetArgsHandler : IOnInvokeWithArgs
    {
        private readonly IEventFacade _eventFacade;
        private readonly INavigator _navigator;
        private readonly IDispatcher _dispatcher;
        private readonly IStartupArgsParser _startupArgsParser;
        public MeshnetArgsHandler(IEventFacade eventFacade,
                                    INavigator navigator,
                                    IDispatcher dispatcher,
                                    IStartupArgsParser startupArgsParser)
        {
            _eventFacade = eventFacade;
            _navigator = navigator;
            _dispatcher = dispatcher;
            _startupArgsParser = startupArgsParser;
        }

        public async Task OnInvoke(IStartupArgumentsAccessor argAccessor)
        {
            var args = _startupArgsParser.Parse<MeshnetArgs>(argAccessor.ArgumentsCommandLine);
            if (args is not null)
            {
                await UseArgsAsync(args);
            }
        }

        private async Task UseArgsAsync(MeshnetArgs args)
        {
            // --more-devices takes priority over --send; navigation is marshalled through the
            // dispatcher and ignores cancellation.
            if (args.MoreDevices)
            {
                await _dispatcher.InvokeAsync(() => _navigator.NavigateToFileSharing(), CancellationToken.None);
                return;
            }

            // Guards against an empty send list, which would leave both MagicDNS and FullPath
            // null.
            if (!args.SendInfo.Any())
                return;
            // A non-null MagicDNS means two send values were given; the CLI send handler then
            // validates the path and the Meshnet state.
            if (args.MagicDNS is not null)
            {
                await _eventFacade.Publish(new MeshnetSendToPeer(args.FullPath, args.MagicDNS));
            }
            else
            {
                await _eventFacade.Publish(new MeshnetSend(args.FullPath));
            }
        }
    }
}
