using System.Diagnostics;
using Microsoft.Extensions.Logging.Abstractions;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Shell.Abstractions;

namespace Restarter.Client.Tests;

public class RestarterClientTests
{
    // The client runs the real lorberel-restarter on a running process: it is stopped and its
    // executable started again (with --rr); the restarter's exit code 0 gives true.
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
