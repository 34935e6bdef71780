// Stand-in for a Windows service under the service control manager. The services are listed in a
// table file, one "name<TAB>command line" a line: $LORBEREL_SERVICES, by default
// <temp>/lorberel-services/services.tsv. Start runs the command as a local process (output to
// <name>.log beside the table) and keeps its pid in <name>.pid, so any process sees the status;
// Stop sends SIGINT, as Ctrl+C stops the service programs run as console processes.
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ServiceProcess;

namespace ServiceControl;

public sealed class LocalServiceController(string serviceName) : IServiceController
{
    private const int SigInt = 2;

    public static string TablePath =>
        Environment.GetEnvironmentVariable("LORBEREL_SERVICES")
        ?? Path.Combine(Path.GetTempPath(), "lorberel-services", "services.tsv");

    public string ServiceName { get; } = serviceName;

    private string PidFile => Path.Combine(Path.GetDirectoryName(Path.GetFullPath(TablePath))!, ServiceName + ".pid");

    public ServiceControllerStatus Status
    {
        get
        {
            _ = Command;
            var (pid, stopping) = ReadPid();
            if (pid is null || !IsAlive(pid.Value))
                return ServiceControllerStatus.Stopped;
            return stopping ? ServiceControllerStatus.StopPending : ServiceControllerStatus.Running;
        }
    }

    public static IServiceController[] GetServices() =>
        ReadTable().Keys.Select(name => (IServiceController)new LocalServiceController(name)).ToArray();

    public void Start()
    {
        if (Status != ServiceControllerStatus.Stopped)
            throw new InvalidOperationException($"Cannot start service {ServiceName}: an instance of the service is already running.");

        var log = Path.ChangeExtension(PidFile, ".log");
        var start = new ProcessStartInfo("/bin/sh") { ArgumentList = { "-c", $"exec {Command} >>\"{log}\" 2>&1 </dev/null" } };
        using var process = Process.Start(start)!;
        File.WriteAllText(PidFile, process.Id.ToString());
    }

    public void Stop()
    {
        var (pid, _) = ReadPid();
        if (Status != ServiceControllerStatus.Running || pid is null)
            throw new InvalidOperationException($"Cannot stop service {ServiceName}: the service is not running.");

        File.WriteAllText(PidFile, $"{pid} stop");
        kill(pid.Value, SigInt);
    }

    public void Refresh()
    {
    }

    public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
    {
        var deadline = DateTime.UtcNow + timeout;
        while (Status != desiredStatus)
        {
            if (DateTime.UtcNow >= deadline)
                throw new System.TimeoutException($"Service {ServiceName} did not reach {desiredStatus} in {timeout}.");
            Thread.Sleep(100);
        }
    }

    public void Dispose()
    {
    }

    private string Command => ReadTable().TryGetValue(ServiceName, out var command)
        ? command
        : throw new InvalidOperationException($"Service {ServiceName} was not found in {TablePath}.");

    private static Dictionary<string, string> ReadTable() =>
        (File.Exists(TablePath) ? File.ReadAllLines(TablePath) : [])
        .Select(line => line.Split('\t', 2))
        .Where(parts => parts.Length == 2 && !parts[0].StartsWith('#'))
        .ToDictionary(parts => parts[0].Trim(), parts => parts[1].Trim(), StringComparer.OrdinalIgnoreCase);

    private (int? Pid, bool Stopping) ReadPid()
    {
        var parts = File.Exists(PidFile) ? File.ReadAllText(PidFile).Split(' ') : [];
        return parts.Length > 0 && int.TryParse(parts[0], out var pid) ? (pid, parts.Length > 1) : (null, false);
    }

    // A process that has exited but is not yet reaped (state Z) counts as stopped.
    private static bool IsAlive(int pid)
    {
        try
        {
            var stat = File.ReadAllText($"/proc/{pid}/stat");
            return stat[(stat.LastIndexOf(')') + 2)..][0] != 'Z';
        }
        catch (IOException)
        {
            return false;
        }
    }

    [DllImport("libc", SetLastError = true)]
    private static extern int kill(int pid, int sig);
}
