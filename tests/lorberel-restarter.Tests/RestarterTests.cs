using System.Diagnostics;
using Restarter.Models;

namespace Restarter.Tests;

public class RestarterTests
{
    [Test]
    public void ServiceMode_StopsAndStartsTheStandInService()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(dir, "services.tsv"), "rr-service\tsleep 1000\n");
        Environment.SetEnvironmentVariable("LORBEREL_SERVICES", Path.Combine(dir, "services.tsv"));
        var service = ServiceControl.ServiceControllers.Open("rr-service");
        service.Start();
        var pid = File.ReadAllText(Path.Combine(dir, "rr-service.pid"));
        var log = Path.Combine(dir, "log.txt");

        var code = ServiceRestarter.Restart(new Arguments { Name = "rr-service", IsWindowsService = true, LogPath = log, TimeoutInSeconds = 5 }, new SimpleLogger(log));

        Assert.That(code, Is.EqualTo(ReturnCodes.Ok));
        Assert.That(service.Status, Is.EqualTo(System.ServiceProcess.ServiceControllerStatus.Running));
        Assert.That(File.ReadAllText(Path.Combine(dir, "rr-service.pid")), Is.Not.EqualTo(pid));
        service.Stop();
        // A log that can't be written goes to stderr (no event log here); the restarter goes on.
        var missing = Path.Combine(dir, "missing", "log.txt");
        Assert.That(ServiceRestarter.Restart(new Arguments { Name = "no-such-service", LogPath = missing, TimeoutInSeconds = 1 }, new SimpleLogger(missing)), Is.EqualTo(ReturnCodes.ErrorStoppingProcess));
    }

    [Test]
    public void ServiceMode_LogsTheTimeoutOfAServiceThatDoesNotStop()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var ready = Path.Combine(dir, "ready");
        File.WriteAllText(Path.Combine(dir, "services.tsv"), $"rr-stuck\tsh -c 'trap \"\" INT; touch {ready}; exec sleep 1000'\n");
        Environment.SetEnvironmentVariable("LORBEREL_SERVICES", Path.Combine(dir, "services.tsv"));
        ServiceControl.ServiceControllers.Open("rr-stuck").Start();
        // The service ignores SIGINT only once its trap is set.
        Assert.That(() => File.Exists(ready), Is.True.After(5000, 20));
        var log = Path.Combine(dir, "log.txt");

        var code = ServiceRestarter.Restart(new Arguments { Name = "rr-stuck", IsWindowsService = true, LogPath = log, TimeoutInSeconds = 1 }, new SimpleLogger(log));
        Process.GetProcessById(int.Parse(File.ReadAllText(Path.Combine(dir, "rr-stuck.pid")).Split(' ')[0])).Kill();

        Assert.That(code, Is.EqualTo(ReturnCodes.ErrorStoppingProcess));
        Assert.That(File.ReadAllText(log), Does.Contain("System.TimeoutException: Service rr-stuck did not reach Stopped"));
    }

    [Test]
    public void Main_ExitCodes()
    {
        var main = typeof(ProcessRestarter).Assembly.EntryPoint!;
        var log = Path.GetTempFileName();

        Assert.That(main.Invoke(null, [new[] { "-n", "x" }]), Is.EqualTo(ReturnCodes.InvalidArguments));
        Assert.That(main.Invoke(null, [new[] { "-n", "no-such-process-rr", "-l", log }]), Is.EqualTo(ReturnCodes.Ok));
    }
}
