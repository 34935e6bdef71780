/*
 * Confirmation dialog shown before diagnostics. It holds two opt-in flags that the caller reads
 * after the dialog closes, a fixed list of collected-item labels, and an action that opens the
 * privacy policy through the process launcher.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Services;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;

public class DiagnosticsWarningViewModel : Screen
{
    public IAsyncRelayCommand ContinueCommand { get;  }

    public DiagnosticsWarningViewModel(ILoggerFactory loggerFactory, IProcessLauncher processLauncher)
    {
        _logger = loggerFactory.CreateLogger<DiagnosticsWarningViewModel>();
        _processLauncher = processLauncher;
        // Closing with true is the only path that lets DiagnosticsViewModel start a run.
        ContinueCommand = new AsyncRelayCommand(async () => await TryCloseAsync(true));
    }

    private bool _includeInstalledApps;
    /// <summary>
    /// Both flags start false, so the extra data is left out unless the user sets them.
    /// </summary>
    public bool IncludeInstalledApps
    {
        get => _includeInstalledApps;
        set => Set(ref _includeInstalledApps, value);
    }

    private bool _attachSystemDumps;
    public bool AttachSystemDumps
    {
        get => _attachSystemDumps;
        set => Set(ref _attachSystemDumps, value);
    }

    public void OpenPrivacyPolicy()
    {
        try
        {
            // A launch failure is logged and not rethrown, so it does not escape the action.
            _processLauncher.ShellExecuteUnElevated(PrivacyPolicyUrl);
        }
        catch (Exception e)
        {
            _logger.LogError("Failed to open {url} via browser: {error}",
                PrivacyPolicyUrl,
                e);
        }
    }

    /// <summary>
    /// The property is static, so every instance returns the same array.
    /// </summary>
    public static string[] CollectInfoItems { get; } = new[]
    {
        "GPU information",
        "CPU information",
        "OS information",
        "VPN connection details",
        "Internet configuration details",
        "App logs",
        "Windows Driver installation log",
        "Network adapters information"
    };

    private const string PrivacyPolicyUrl = "https://account.example/legal/privacy-policy/";

    private readonly ILogger<DiagnosticsWarningViewModel> _logger;
    private readonly IProcessLauncher _processLauncher;
}
