using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Core.Tests;

public class StartupHooksTests
{
    private sealed class OlderShutdownStep : IBeforeShutdown
    {
        public bool Ran { get; private set; }

        public Task OnBeforeShutdown()
        {
            Ran = true;
            return Task.CompletedTask;
        }
    }

    [Test]
    public async Task ShutdownCalledWithTokenRunsAStepWrittenWithoutOne()
    {
        // The service's shutdown executor always passes its token.
        var step = new OlderShutdownStep();

        await ((IBeforeShutdown)step).OnBeforeShutdown(CancellationToken.None);

        Assert.That(step.Ran, Is.True);
    }
}
