/*
 * Startup action that asks the theme manager to update the app theme. Weight 0 puts it in the
 * concurrent group, which starts together with localization and wizard setup after the sequential
 * actions.
 */
using Microsoft.Extensions.Logging;
using BrareVan.TelriRen.Shared.AppTheme;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Execution.Startup.Actions;

public class AppThemeSetter : IStartupAction
{
    private readonly IThemeManager _themeManager;
    private readonly ILogger<AppThemeSetter> _logger;

    public AppThemeSetter(IThemeManager themeManager, ILogger<AppThemeSetter> logger)
    {
        _themeManager = themeManager;
        _logger = logger;
    }

    public int Weight => 0;

    public async Task Execute()
    {
        _logger.LogInformation("Executing app theme check");
        await _themeManager.UpdateTheme();
    }
}
