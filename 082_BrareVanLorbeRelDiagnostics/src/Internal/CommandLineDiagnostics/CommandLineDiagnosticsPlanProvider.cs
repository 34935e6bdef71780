/*
 * Builds the ordered list of Windows command-line checks for the network section: service queries,
 * pings, DNS lookups, trace routes, and adapter and routing dumps. Each Add helper turns one check
 * into an executable name, an argument list and a description, and RegisterCommand appends it to
 * _commands. CreatePlan calls the helpers in a fixed order and returns the list as an array, so
 * the plan's order is the order of those calls. Nothing is run here.
 */
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Diagnostics.Internal.CommandLineDiagnostics;

internal sealed class CommandLineDiagnosticsPlanProvider
{
    private const string ServiceControlExecutable = "sc.exe";
    private const string PingExecutable = "ping.exe";
    private const string TraceRouteExecutable = "tracert.exe";
    private const string IpConfigurationExecutable = "ipconfig.exe";
    private const string NetworkStatisticsExecutable = "netstat.exe";
    private const string NetworkShellExecutable = "netsh.exe";
    private const string NsLookupExecutable = "nslookup.exe";

    /// <summary>
    /// Filled by RegisterCommand in call order, then copied into the array that CreatePlan returns.
    /// </summary>
    private readonly List<CommandDescription> _commands = new();

    /// <summary>
    /// Serves as ping's reply wait, passed as 2000 ms, and in whole seconds as the nslookup
    /// timeout, passed as 2.
    /// </summary>
    private static readonly TimeSpan _defaultPingTimeout = TimeSpan.FromSeconds(2);
    /// <summary>
    /// Per-hop reply wait for tracert, passed as 100 ms.
    /// </summary>
    private static readonly TimeSpan _defaultTraceRouteWaitTime = TimeSpan.FromMilliseconds(100);

    public CommandDescription[] CreatePlan(string mainNetworkInterfaceName)
    {
        var dnsResolutionHosts = new[]
        {
            "provider.example",
            "mirror-one.example",
            "mirror-two.example",
        };
        // Internal addresses, each pinged with the default timeout under its own description.
        var lorberelPingTargets = new[]
        {
            new PingTarget("10.5.0.1", "Checking connection to the ValsaLia network"),
            new PingTarget("10.100.0.1", "Checking connection to the OpenVPN network"),
            new PingTarget("10.3.0.1", "Checking connection to the CalroRio network"),
        };

        // The public address of the internet checks; LORBEREL_PING_TARGET points them elsewhere.
        var internetHost = Environment.GetEnvironmentVariable("LORBEREL_PING_TARGET") ?? "8.8.8.8";

        AddServiceQuery("lorberel-service", "Checking if the LorbeRel service is running");
        AddServiceQuery("talbezo", "Checking if the TalbeZo service is running");
        AddPing(internetHost, "Checking if your internet connection works");
        AddPingWithoutFragmentation(internetHost, payloadBytes: 1472, "Checking if your network supports larger packets");
        // These hosts are pinged by name, so the ping output also shows whether the name could be
        // resolved.
        foreach (var host in dnsResolutionHosts)
        {
            AddPing(host, "Checking if DNS resolving works (" + host + ")");
        }

        AddNsLookup("www.msftconnecttest.com", "Checking if DNS servers can resolve a well-known domain");
        AddNsLookup("api.provider.example", "Checking if DNS servers can resolve the LorbeRel API domain");
        foreach (var target in lorberelPingTargets)
        {
            AddPing(target.HostOrIp, target.Description);
        }

        // Sends a single echo request and sets no reply timeout.
        AddPingOnce("api.provider.example", "Checking if your device can reach LorbeRel servers");
        AddTraceRoute("provider.example", "Checking the route to LorbeRel");
        AddTraceRoute(internetHost, "Checking the route to the internet");

        AddIpConfigAll("Collecting network adapter information");
        AddNetStatRoutes("Collecting routing information");
        // The netsh query needs an interface name; a null, empty or blank name leaves it out of
        // the plan.
        if (!string.IsNullOrWhiteSpace(mainNetworkInterfaceName))
        {
            AddNetshIpv4ShowInterface(mainNetworkInterfaceName, "Collecting main network adapter information");
        }

        return _commands.ToArray();
    }

    private void AddServiceQuery(string serviceName, string description)
    {
        RegisterCommand(
            ServiceControlExecutable,
            description,
            "query",
            serviceName);
    }

    private void AddPing(string hostOrIp, string description)
    {
        // "-w" sets the reply timeout in milliseconds, here "2000".
        RegisterCommand(
            PingExecutable,
            description,
            hostOrIp,
            "-w",
            ToMillisecondsString(_defaultPingTimeout));
    }

    private void AddPingOnce(string hostOrIp, string description)
    {
        RegisterCommand(
            PingExecutable,
            description,
            hostOrIp,
            "-n",
            "1");
    }

    private void AddPingWithoutFragmentation(string hostOrIp, int payloadBytes, string description)
    {
        // A payload of zero or less throws ArgumentOutOfRangeException before anything is
        // registered.
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(payloadBytes);

        // "-f" sets the don't-fragment flag and "-l" the payload size, so with 1472 bytes the echo
        // has to cross the path unfragmented.
        RegisterCommand(
            PingExecutable,
            description,
            hostOrIp,
            "-f",
            "-l",
            payloadBytes.ToString(),
            "-w",
            ToMillisecondsString(_defaultPingTimeout));
    }

    private void AddNsLookup(string host, string description)
    {
        // nslookup takes its timeout in seconds: 2 seconds gives "-timeout=2", and the host
        // follows the option.
        RegisterCommand(
            NsLookupExecutable,
            description,
            $"-timeout={(int)_defaultPingTimeout.TotalSeconds}",
            host);
    }

    private void AddTraceRoute(string hostOrIp, string description)
    {
        // "-d" skips resolving hop addresses to names and "-w 100" waits 100 ms for each reply;
        // the target comes last.
        RegisterCommand(
            TraceRouteExecutable,
            description,
            "-d",
            "-w",
            ToMillisecondsString(_defaultTraceRouteWaitTime),
            hostOrIp);
    }

    /// <summary>
    /// "/all" asks for the full details of every adapter.
    /// </summary>
    private void AddIpConfigAll(string description) =>
        RegisterCommand(
            IpConfigurationExecutable,
            description,
            "/all");

    /// <summary>
    /// "-r" prints the routing table and "-n" keeps addresses numeric.
    /// </summary>
    private void AddNetStatRoutes(string description) =>
        RegisterCommand(
            NetworkStatisticsExecutable,
            description,
            "-rn");

    private void AddNetshIpv4ShowInterface(string interfaceName, string description) =>
        RegisterCommand(
            NetworkShellExecutable,
            description,
            "interface",
            "ipv4",
            "show",
            "interface",
            interfaceName);

    /// <summary>
    /// The arguments are stored as given; nothing is quoted or joined here.
    /// </summary>
    private void RegisterCommand(
        string command,
        string description,
        params string[] arguments)
    {
        _commands.Add(new CommandDescription(command, arguments, description));
    }

    /// <summary>
    /// Truncates to whole milliseconds: 2 seconds gives "2000", and 1.5 ms would give "1".
    /// </summary>
    private static string ToMillisecondsString(in TimeSpan value) => ((int)value.TotalMilliseconds).ToString();

    /// <summary>
    /// Pairs an address with the description shown for its ping.
    /// </summary>
    private readonly record struct PingTarget(string HostOrIp, string Description);
}
