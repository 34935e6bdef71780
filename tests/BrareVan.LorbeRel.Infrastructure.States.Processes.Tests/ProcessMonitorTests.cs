using System.IO.Pipes;
using BrareVan.LorbeRel.Infrastructure.States.Processes.Controller;
using BrareVan.LorbeRel.Infrastructure.States.Processes.Interfaces;
using Microsoft.Extensions.Logging.Abstractions;

namespace BrareVan.LorbeRel.Infrastructure.States.Processes.Tests;

public class ProcessMonitorTests : IProcessAwaiterNotifier
{
    private readonly TaskCompletionSource<(int, string)> _stopped = new();

    public void ProcessIsStopped(int pid, string shortAppName) => _stopped.TrySetResult((pid, shortAppName));

    [Test]
    public async Task WatchedProcess_IsReportedWhenItsPipeGoesAway()
    {
        // A pipe under another PID's name stands for that process's RegisterSelf.
        const int otherPid = 999_001;
        await using var monitor = new ProcessMonitor(NullLogger<ProcessMonitor>.Instance);
        monitor.RegisterNotifier(this);
        var other = new NamedPipeServerStream(NamedPipesLogic.FormatPipeName(otherPid), PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        var accepted = other.WaitForConnectionAsync();

        Assert.That(monitor.IsProcessRunning(Environment.ProcessId, "svc"), Is.True);
        Assert.That(monitor.IsProcessRunning(999_002, "tp"), Is.False);
        Assert.That(monitor.IsProcessRunning(otherPid, "app"), Is.True);
        await accepted;
        await other.DisposeAsync();

        Assert.That(await _stopped.Task.WaitAsync(TimeSpan.FromSeconds(5)), Is.EqualTo((otherPid, "app")));
    }
}
