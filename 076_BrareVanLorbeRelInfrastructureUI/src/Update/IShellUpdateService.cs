/*
 * Update contract: forces a check, runs a user action named by string, and raises events when user
 * input is needed or no update is found.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Update;

public interface IShellUpdateService
{
    event EventHandler<UserInputRequiredArgs> UpdateRequiresUserInput;
    event EventHandler NoUpdateFound;
    Task ForceUpdateCheck();
    Task ExecuteUserAction(string action, CancellationToken ct);
}
