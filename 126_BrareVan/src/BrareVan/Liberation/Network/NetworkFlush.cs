/*
 * Builds ordered lists of ipconfig and netsh command lines from the system folder, in three nested
 * tiers, and runs them one after another through ProcessStarter, logging each step. The safe tier
 * releases the address, flushes DNS and renews the address. The minimal tier adds the winsock
 * reset and the destination-cache flush. The full tier adds the IPv4/IPv6 interface resets and
 * per-adapter DHCP settings read from the injected repository. Each tier starts from a fresh copy
 * of the smaller one, so the smaller tier's commands always run first, and a failed or timed-out
 * command is logged without stopping the run.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.Liberation.OS.Processing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.Liberation.Network
{
    public class NetworkFlush : INetworkFlush
    {
        /// <summary>
        /// Resolved once per process; every command path is this folder joined by a backslash to
        /// the executable name.
        /// </summary>
        private static readonly string SystemFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.System);

        /// <summary>
        /// Given to each new ProcessStarter, so one command can hold up the flush for up to three
        /// minutes and a run of n commands for up to n times that.
        /// </summary>
        private static readonly TimeSpan ExecutionTimeout = TimeSpan.FromMinutes(3);

        private readonly ILogger<NetworkFlush> _logger;
        private readonly INetworkInterfaceRepository _networkAdapterRepository;

        public NetworkFlush(ILogger<NetworkFlush> logger, INetworkInterfaceRepository networkAdapterRepository)
        {
            _logger = logger;
            _networkAdapterRepository = networkAdapterRepository;
        }

        public void PerformFullFlush()
        {
            Execute(GetCommands());
        }

        public void PerformMinimalFlush()
        {
            Execute(GetMinimalCommands());
        }

        public void PerformSafeFlush()
        {
            Execute(GetSafeCommands());
        }

        /// <summary>
        /// Runs commands strictly in list order; a timeout or failure only logs, but any exception
        /// other than TimeoutException from the starter escapes and skips the remaining commands.
        /// </summary>
        private void Execute(List<Command> commands)
        {
            foreach (var command in commands)
            {
                Execute(command);
            }
        }

        private void Execute(Command command)
        {
            _logger.LogInformation("Running: {path} {arguments}, which {description}", command.Path, command.Arguments, command.Description);
            // A new starter per command keeps the timeout setting local to this one call.
            var starter = new ProcessStarter()
            {
                TimeOut = ExecutionTimeout
            };

            ExecutionInfo taskExecutionInfo;
            try
            {
                taskExecutionInfo = starter.Cmd(command.Path, command.RunElevated, command.Arguments);
            }
            catch (TimeoutException e)
            {
                _logger.LogError(e, "Timeout reached while performing network flush!");
                return;
            }

            if (taskExecutionInfo.Succeeded)
            {
                return;
            }

            // The error stream is preferred; if it is null, empty or whitespace, standard output
            // is logged instead, so the message is blank only when both are.
            var message = taskExecutionInfo.ErrorOutput;

            if (string.IsNullOrWhiteSpace(message))
            {
                message = taskExecutionInfo.Output;
            }

            _logger.LogError("Failed to execute command: \n{message}", message);
        }

        private List<Command> GetCommands()
        {
            // Starting from the minimal list, which starts from the safe list, gives the run
            // order: ipconfig steps, winsock and cache, interface resets, then adapters.
            var commands = GetMinimalCommands();
            commands.Add(new Command(SystemFolderPath + "\\netsh.exe", "interface ipv4 reset", "resets IPv4 interface information", true));
            commands.Add(new Command(SystemFolderPath + "\\netsh.exe", "interface ipv6 reset", "resets IPv6 interface information", true));

            try
            {
                // Loopback adapters are excluded, and each remaining adapter adds three commands,
                // so two adapters add six entries; if enumeration throws, adapters already handled
                // keep their commands and the partial list is still returned.
                foreach (var adapter in _networkAdapterRepository.NetworkInterfaces.Where(adapter => adapter.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback))
                {
                    // The name is wrapped in double quotes inside the netsh argument, so a name
                    // holding a quote is skipped; a null name is not skipped and yields an empty
                    // quoted name.
                    if (adapter.Name?.Contains('"') == true)
                    {
                        _logger.LogWarning("Skipping network interface with unsupported name");
                        continue;
                    }

                    commands.Add(new Command(SystemFolderPath + "\\netsh.exe", $"interface ipv4 set address name=\"{adapter.Name}\" source=dhcp", $"Sets {adapter.Name} to use DHCP for getting IP", true));
                    commands.Add(new Command(SystemFolderPath + "\\netsh.exe", $"interface ipv4 set dns name=\"{adapter.Name}\" source=dhcp", $"Sets {adapter.Name} to use DHCP for DNS", true));
                    commands.Add(new Command(SystemFolderPath + "\\netsh.exe", $"interface ipv6 set dns name=\"{adapter.Name}\" source=dhcp", $"Sets {adapter.Name} to use DHCP for DNS", true));
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed getting all network interfaces");
            }

            return commands;
        }

        private static List<Command> GetMinimalCommands()
        {
            // GetSafeCommands returns a new list on every call, so appending here never changes
            // another tier's list.
            var commands = GetSafeCommands();
            commands.Add(new Command(SystemFolderPath + "\\netsh.exe", "winsock reset", "resets the Winsock Catalog to a clean state", true));
            commands.Add(new Command(SystemFolderPath + "\\netsh.exe", "interface ip delete destinationcache", "flushes the destination cache", true));

            return commands;
        }

        private static List<Command> GetSafeCommands()
        {
            return new List<Command>
            {
                new Command(SystemFolderPath + "\\ipconfig.exe", "/release", "releases the IP address on active adapters", false),
                new Command(SystemFolderPath + "\\ipconfig.exe", "/flushdns", "purges the DNS Resolver cache", false),
                new Command(SystemFolderPath + "\\ipconfig.exe", "/renew", "renews the IP address on active adapters", false)
            };
        }

        /// <summary>
        /// RunElevated is passed straight to ProcessStarter.Cmd; it is false only for the three
        /// ipconfig commands.
        /// </summary>
        private record struct Command(string Path, string Arguments, string Description, bool RunElevated);
    }
}
