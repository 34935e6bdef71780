/*
 * Turns off IP forwarding on the machine. Execute writes 0 to the Tcpip IpEnableRouter registry
 * value, stops a named driver service and the Windows RemoteAccess service if they are running,
 * and then runs netsh to disable IPv4 forwarding on the main network adapter. The steps run in
 * that order. The service steps log and swallow their errors, and Execute ignores the adapter
 * step's result, so the caller gets no indication of success.
 */
#nullable enable

using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using BrareVan.Liberation.OS.Devices;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.Liberation.OS.Processing;
using System;
using System.Linq;
using System.ServiceProcess;

namespace BrareVan.LorbeRel.Diagnostics
{
    public class MeshnetReset
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Built in the constructor rather than injected, and used only to find the adapter for the
        /// netsh step.
        /// </summary>
        private readonly MainAdapterInformationProvider _mainAdapterInformationProvider;
        private const string RoutingRegistryValue = "IpEnableRouter";
        private const string WindowsRoutingService = "RemoteAccess";
        private const string MelranexDivertService = "MelranexDivert10";
        /// <summary>
        /// Read under HKEY_LOCAL_MACHINE; a value of 0 there turns off IPv4 routing between
        /// interfaces.
        /// </summary>
        private const string RoutingRegistryKey = @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters";

        private readonly IRegistryManager _registryManager;

        public MeshnetReset(ILoggerFactory loggerFactory, INetworkInterfaceRepository networkAdapterRepository, IRegistryManager registryManager)
        {
            _logger = loggerFactory.CreateLogger<MeshnetReset>();
            _mainAdapterInformationProvider = new MainAdapterInformationProvider(loggerFactory
                .CreateLogger<MainAdapterInformationProvider>(), networkAdapterRepository);
            _registryManager = registryManager;
        }

        public void Execute()
        {
            // This call is not wrapped in try/catch, so an exception here propagates and skips
            // every later step.
            _registryManager.SetLocalMachineRegistryValue(RoutingRegistryKey, RoutingRegistryValue, 0,
                RegistryValueKind.DWord);
            // The driver is searched among device services, while RemoteAccess is an ordinary
            // Win32 service, so each needs a different lookup.
            StopDriverService(MelranexDivertService);
            StopService(WindowsRoutingService);
            DisableForwardingForMainAdapter();
        }

        private bool DisableForwardingForMainAdapter()
        {
            // The system folder, for example C:\Windows\System32, lets netsh be started by its
            // full path instead of being found through PATH.
            var netshPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
            var mainNetworkInterface = _mainAdapterInformationProvider.GetMainNetworkInterface();
            // Only the first filtered interface is used; if there is none, the method logs this
            // and returns false.
            var mainAdapter = mainNetworkInterface.FilteredInterfaces.FirstOrDefault();
            if (mainAdapter is null)
            {
                _logger.LogInformation("Could not disable forwarding for main network interface because it is null");
                return false;
            }

            // The name is placed inside double quotes in the netsh arguments, so a name that
            // contains a quote is refused.
            if (mainAdapter.Name?.Contains('"') == true)
            {
                _logger.LogWarning("Could not disable forwarding for main network interface because its name contains a quote");
                return false;
            }

            var (fileName, args, description, elevate) = (
                filename: $"{netshPath}\\netsh.exe",
                arguments: $"interface ipv4 set interface \"{mainAdapter.Name}\" forwarding = disabled",
                description: "disables forwarding on main adapter", 
                elevateAdmin: true
            );

            _logger.LogInformation($"Running: {fileName} {args}, which {description}");

            var processStarter = new ProcessStarter
            {
                TimeOut = TimeSpan.FromMinutes(1),
            };

            // A TimeoutException from Cmd is logged and turned into false; other exceptions are
            // not caught here.
            ExecutionInfo? execResult;
            try
            {
                execResult = processStarter.Cmd(fileName, elevate, args);
            }
            catch (System.TimeoutException)
            {
                _logger.LogError("Timeout reached while performing meshnet reset!");
                return false;
            }

            // A null result counts as a failure, just like Succeeded being false; the error
            // output, or an empty string, is logged.
            if (execResult?.Succeeded != true)
            {
                _logger.LogWarning("Failed to execute command: \n{resultString}", execResult?.ErrorOutput ?? string.Empty);
                return false;
            }

            return true;
        }

        private void StopService(string serviceName)
        {
            try
            {
                // The service name is matched case-insensitively; when nothing matches, or the
                // service is not Running, nothing is done.
                var serviceInfo = ServiceController.GetServices().FirstOrDefault(x => x.ServiceName.Equals(serviceName, StringComparison.CurrentCultureIgnoreCase));
                if (serviceInfo?.Status == ServiceControllerStatus.Running)
                {
                    serviceInfo?.Stop();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to stop {serviceName}", serviceName);
            }
        }

        private void StopDriverService(string serviceName)
        {
            try
            {
                // GetDevices lists only driver services, which is why the driver is looked up here
                // instead of through GetServices.
                var serviceInfo = ServiceController.GetDevices().FirstOrDefault(x => x.ServiceName.Equals(serviceName, StringComparison.CurrentCultureIgnoreCase));
                if (serviceInfo?.Status == ServiceControllerStatus.Running)
                {
                    serviceInfo?.Stop();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Failed to stop {serviceName}", serviceName);
            }
        }
    }
}
