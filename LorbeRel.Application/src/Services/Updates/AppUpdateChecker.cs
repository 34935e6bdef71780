using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Update;
using LorbeRel.Core.Updates;

namespace LorbeRel.Application.Services.Updates;

/// <summary>
/// A user-started update check through the update service; what it finds comes back through the
/// shell's update service (and its update messages).
/// </summary>
public class AppUpdateChecker : IAppUpdateChecker
{
    private readonly IShellUpdateService _shellUpdateService;

    public AppUpdateChecker(IShellUpdateService shellUpdateService)
    {
        _shellUpdateService = shellUpdateService;
    }

    public Task UpdateApplicationWithChannel1() => _shellUpdateService.ForceUpdateCheck();
}
