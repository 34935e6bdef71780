/*
 * Builds the handler chain for one request from every IHttpProcessorHandler registered in a fresh
 * async DI scope. Each handler is linked to the one after it in registration order. The first
 * handler is then run, and the scope is disposed whether the chain finishes or throws.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline;

internal class CommandSender : ICommandSender
{
    private readonly IServiceProvider _provider;

    public CommandSender(IServiceProvider provider) => _provider = provider;

    public async Task Send(HttpRequestCommand request, CancellationToken ct)
    {
        var scope = _provider.CreateAsyncScope();

        try
        {
            var handlers = scope.ServiceProvider.GetServices<IHttpProcessorHandler>().ToArray();

            for (var i = 0; i < handlers.Length - 1; i++)
            {
                var handler = handlers[i];
                var next = handlers[i + 1];

                handler.NextHandler = next;
            }

            // If no handlers are registered, the array is empty and this index throws.
            var entryHandler = handlers[0];

            await entryHandler.Handle(request, ct).ConfigureAwait(false);
        }
        finally
        {
            await scope.DisposeAsync();
        }
    }
}
