using LorbeRel.Shared.Utilities;
using Microsoft.Extensions.Logging.Abstractions;

namespace LorbeRel.Shared.Tests;

public class ProcessInfoUtilsTests
{
    [Test]
    public void ReadsTheRunningProcessAndNothingForAGoneOne()
    {
        var pid = Environment.ProcessId.ToString();

        Assert.That(ProcessInfoUtils.GetProcessName(pid), Is.Not.Empty);
        Assert.That(ProcessInfoUtils.GetProcessName("not-a-pid"), Is.Null);
        Assert.That(ProcessInfoUtils.UsersAreTheSame(pid, pid), Is.True);
        Assert.That(ProcessInfoUtils.UsersAreTheSame(pid, "999999999"), Is.False);
        Assert.That(ProcessInfoUtils.IsProcessElevated(Environment.ProcessId, NullLogger.Instance), Is.EqualTo(Environment.UserName == "root"));
    }
}
