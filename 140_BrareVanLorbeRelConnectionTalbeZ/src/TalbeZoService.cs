/*
 * Hosted service that ties the service wrapper to the host lifetime: the host calls StartAsync at
 * startup, which runs the wrapper, and calls StopAsync at shutdown, which stops it.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using BrareVan.TalbeZo.Service.DLL.Wrapper;

namespace BrareVan.LorbeRel.Connection.TalbeZoService;

internal sealed class TalbeZoService(ITalbeZoServiceWrapper talbeZoServiceWrapper, ILogger<TalbeZoService> logger)
    : IHostedService
{
    public Task StartAsync(CancellationToken cancellationToken)
    {
        logger.LogInformation("TalbeZo Service starting. ");
        // Called synchronously, so host startup waits until Run returns, and an exception thrown
        // here fails startup.
        talbeZoServiceWrapper.Run();
        logger.LogInformation("TalbeZo Service started. ");

        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        logger.LogInformation("TalbeZo Service stopping. ");
        talbeZoServiceWrapper.Stop();
        logger.LogInformation("TalbeZo Service stopped. ");

        return Task.CompletedTask;
    }
}
