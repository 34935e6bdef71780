using System.Diagnostics;
using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.Tests.Signing;
using LorbeRel.Infrastructure.Shell;
using ServiceControl;

namespace Restarter.Client.Tests;

public class RestarterClientTests
{
    // The client runs the real lorberel-restarter; its exit code 0 gives true.
    [Test]
    [Platform(Exclude = "Win")]
    public void AppRestart_RestartsTheRunningProcess()
    {
        var executable = Path.Combine(Directory.CreateTempSubdirectory().FullName, $"rr{Random.Shared.Next(100000)}");
        File.Copy("/bin/sleep", executable);
        using var target = Process.Start(executable, "60");
        SandboxAssembliesCache.Initialize(typeof(RestarterClientTests).Assembly, executable);
        Directory.CreateDirectory(ApplicationPaths.LocalAppDataLogs);
        IAppRestarter client = new RestarterClient(
            new SandboxAssembliesCacheProvider(), null!, new WaitingLauncher(), NullLogger<RestarterClient>.Instance);

        Assert.That(client.Restart(), Is.True);
        Assert.That(target.WaitForExit(5000), Is.True);
    }

    // The service's launcher starts the restarter only once it is validly signed; the restarter then starts
    // the stopped lorberel-service, although its log can't be written.
    [Test]
    [Platform(Exclude = "Win")]
    public void ServiceRestart_StartsTheRestarterOnlyWhenItIsValidlySigned()
    {
        // A copy of the restarter (its files linked) beside an entry assembly of its own.
        var directory = Directory.CreateTempSubdirectory().FullName;
        var restarter = Path.Combine(directory, "lorberel-restarter");
        foreach (var file in Directory.GetFiles(AppContext.BaseDirectory))
        {
            File.CreateSymbolicLink(Path.Combine(directory, Path.GetFileName(file)), file);
        }

        File.Delete(restarter);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "lorberel-restarter"), restarter);

        SandboxAssembliesCache.Initialize(Assembly.LoadFile(Path.Combine(directory, "lorberel-restarter.dll")), null);
        File.WriteAllText(Path.Combine(directory, "services.tsv"), "lorberel-service\tsleep 1000\n");
        Environment.SetEnvironmentVariable("LORBEREL_SERVICES", Path.Combine(directory, "services.tsv"));
        IServiceRestarter client = new RestarterClient(new SandboxAssembliesCacheProvider(), null!,
            new MelranexProcessLauncher(NullLogger<MelranexProcessLauncher>.Instance), NullLogger<RestarterClient>.Instance);

        Assert.That(client.Restart(), Is.False);
        Assert.That(ServiceControllers.Open("lorberel-service").Status, Is.EqualTo(System.ServiceProcess.ServiceControllerStatus.Stopped));

        TestSigning.Sign(restarter);
        Assert.That(client.Restart(), Is.True);
        ServiceControllers.Open("lorberel-service").Stop();
    }

    private sealed class WaitingLauncher : IMelranexProcessLauncher
    {
        public int? LaunchWithValidationAndWait(ProcessStartInfo processStartInfo, TimeSpan timeout)
        {
            using var process = Process.Start(processStartInfo)!;
            return process.WaitForExit(timeout) ? process.ExitCode : null;
        }

        public Process? ShellExecuteWithValidation(string path, string args, ShellExecuteVerb verb) => throw new NotSupportedException();

        public Process? LaunchWithValidation(string path, string args) => throw new NotSupportedException();

        public int? LaunchWithValidationAndWait(string path, string args) => throw new NotSupportedException();
    }
}
