/*
 * Lets a startup step block until a user logs in. Wait blocks on the completion waiter, and
 * handling UserLoggedIn releases that same wait.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Messages.Login;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;

namespace BrareVan.LorbeRel.Security.Authentication.Startup;

internal class LoginScreenStateWaiter : IEventHandler<UserLoggedIn>
{
    private readonly IHandlerCompletionWaiter _completionWaiter;
    private readonly ILogger<LoginScreenStateWaiter> _log;
    /// <summary>
    /// This ID is static, so every instance waits on and releases the same ID, even if the handler
    /// and the waiting caller are different objects.
    /// </summary>
    private static readonly Guid _waitId = Guid.NewGuid();

    public LoginScreenStateWaiter(IHandlerCompletionWaiter completionWaiter, ILogger<LoginScreenStateWaiter> log)
    {
        _completionWaiter = completionWaiter;
        _log = log;
    }

    public async Task<bool> Wait(CancellationToken ct)
    {
        await _completionWaiter.Wait(_waitId, ct).ConfigureAwait(false);
        // Reached only after the completion waiter returns, which follows a Release from Handle.
        return true;
    }

    public Task Handle(UserLoggedIn notification, CancellationToken cancellationToken)
    {
        _completionWaiter.Release(_waitId);
        _log.LogInformation("Finishing Execution of {name} due to user logged in notification", GetType().Name);
        return Task.CompletedTask;
    }
}
