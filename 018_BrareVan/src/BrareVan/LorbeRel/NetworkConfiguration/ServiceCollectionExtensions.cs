/*
 * Registers the network configuration services with dependency injection: a system TimeProvider,
 * plus transient route, interface, network management, P/Invoke and command runner
 * implementations. Off Windows a singleton ICommandRunner is added after the transient one, so
 * resolving a single ICommandRunner returns the later registration.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.InterfaceManagement;
using BrareVan.LorbeRel.NetworkConfiguration.Routes;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities.Win32;

namespace BrareVan.LorbeRel.NetworkConfiguration;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddNetworkConfigurationServices(
        this IServiceCollection services,
        IConfiguration configuration = null)
    {
        // TryAdd leaves any TimeProvider registered earlier in place, so a caller can register its
        // own before this call.
        services.TryAddSingleton<TimeProvider>(TimeProvider.System);

        services
            .AddTransient<IRouteManager, RouteManager>()
            .AddTransient<IPInvoke, CsWin32Wrapper>()
            .AddTransient<INetworkManagement, NetworkManagement>()
            .AddTransient<IInterfaceManager, InterfaceManager>()
            .AddTransient<ICommandRunner, CommandRunner>();
        // Off Windows there is no route.exe/netsh: the stand-in keeps one route table for the process.
        return OperatingSystem.IsWindows() ? services : services.AddSingleton<ICommandRunner, StandInCommandRunner>();
    }
}
