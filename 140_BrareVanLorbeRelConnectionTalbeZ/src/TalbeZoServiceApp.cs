/*
 * Builds and runs the generic host for the TalbeZo hosted service and maps the outcome to an exit
 * code: 0 on normal shutdown, 1 if running throws. Logging is set up before the host is built so
 * that startup is captured.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using BrareVan.AppHost.Common.Abstract;
using BrareVan.LorbeRel.Connection.TalbeZoService.Configuration;
using Serilog;

namespace BrareVan.LorbeRel.Connection.TalbeZoService;

internal sealed class TalbeZoServiceApp : IService
{
    private IHostApplicationLifetime? _lifetime;

    public event EventHandler? RequestRestart;

    public async Task<int> RunAsync(string[] arguments)
    {
        LogConfigurator.Configure();

        using var host = Host.CreateDefaultBuilder(arguments).UseSerilog()
            .ConfigureServices(services => { services.AddServices(); }).Build();

        var logger = host.Services.GetRequiredService<ILogger<TalbeZoServiceApp>>();
        _lifetime = host.Services.GetRequiredService<IHostApplicationLifetime>();

        try
        {
            await host.RunAsync().ConfigureAwait(false);
            return 0;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "TalbeZo Service failed");
            return 1;
        }
        finally
        {
            // Flushes pending log events on success and failure alike.
            await Log.CloseAndFlushAsync();
        }
    }

    public void Stop()
    {
        // Does nothing before RunAsync has resolved the lifetime; otherwise triggers host
        // shutdown, which ends the await in RunAsync.
        _lifetime?.StopApplication();
    }
}
