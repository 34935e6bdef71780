/*
 * Main window view model. It exposes the injected tool view models, shows a dimming overlay while
 * a DimScreenMessage asks for it, and may show the Visual C++ runtime popup when its view loads.
 * Closing the shell exits the process.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Services;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;

public class ShellViewModel : Screen, IHandle<DimScreenMessage>
{
    private const string MainWindowTitle = "LorbeRel diagnostics";

    private bool _showOverlay;
    /// <summary>
    /// The setter notifies on every assignment, even when the value is unchanged.
    /// </summary>
    public bool ShowOverlay
    {
        get => _showOverlay;
        set
        {
            _showOverlay = value;
            NotifyOfPropertyChange(nameof(ShowOverlay));
        }
    }
    
    public ShellViewModel(
        DiagnosticsViewModel diagnostics,
        AppResetViewModel appReset,
        NetworkResetViewModel networkReset,
        DnsToggleViewModel dns,
        EnableAuditPolicyViewModel enableAuditPolicy,
        DisableAuditPolicyViewModel disableAuditPolicy,
        VisualCppRuntimePopupViewModel visualCppRuntimePopupViewModel,
        KillSwitchResetViewModel killSwitchReset,
        IVisualCppRuntimeChecker visualCppRuntimeChecker,
        IWindowManager windowManager,
        ILogger<ShellViewModel> logger,
        LogViewModel log)
    {
        _visualCppRuntimePopupViewModel = visualCppRuntimePopupViewModel;
        _visualCppRuntimeChecker = visualCppRuntimeChecker;
        _windowManager = windowManager;
        _logger = logger;
        Diagnostics = diagnostics;
        AppReset = appReset;
        NetworkReset = networkReset;
        Log = log;
        DnsToggle = dns;
        EnableAuditPolicy = enableAuditPolicy;
        DisableAuditPolicy = disableAuditPolicy;
        KillSwitchReset = killSwitchReset;
    }

    /// <summary>
    /// The child view models are exposed for the shell view to compose; the shell itself only holds
    /// them.
    /// </summary>
    public DiagnosticsViewModel Diagnostics { get; }
    public AppResetViewModel AppReset { get; }
    public NetworkResetViewModel NetworkReset { get; }
    public LogViewModel Log { get; }
    public DnsToggleViewModel DnsToggle { get; }
    public EnableAuditPolicyViewModel EnableAuditPolicy { get; }
    public DisableAuditPolicyViewModel DisableAuditPolicy { get; }
    public KillSwitchResetViewModel KillSwitchReset { get; }

    /// <summary>
    /// ShowDimmedDialog in DiagnosticsViewModel publishes true and then false around each dialog,
    /// which toggles this overlay.
    /// </summary>
    public Task HandleAsync(DimScreenMessage message, CancellationToken cancellationToken)
    {
        ShowOverlay = message.Enable;
        return Task.CompletedTask;
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        await base.OnInitializeAsync(cancellationToken);
        // Caliburn.Micro's window manager uses DisplayName as the window title.
        DisplayName = MainWindowTitle;
    }

    protected override async void OnViewLoaded(object view) // void signature is from base class
    {
        base.OnViewLoaded(view);
        // A false return exits early; an exception is logged and falls through, so the popup is
        // then shown anyway.
        try
        {
            if (!_visualCppRuntimeChecker.ShouldShowPopup())
            {
                return;
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to check if C++ runtime should be installed");
        }

        // The overlay is set directly here rather than through a DimScreenMessage, and it is
        // cleared once the modal dialog closes.
        ShowOverlay = true;
        
        await _windowManager.ShowDialogAsync(_visualCppRuntimePopupViewModel);
        
        ShowOverlay = false;

    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Closing the shell ends the whole process, including any work still running.
        if (close)
        {
            Environment.Exit(0);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// This injected popup instance is shown at most once each time the view loads.
    /// </summary>
    private readonly VisualCppRuntimePopupViewModel _visualCppRuntimePopupViewModel;

    private readonly IVisualCppRuntimeChecker _visualCppRuntimeChecker;
    private readonly IWindowManager _windowManager;
    private readonly ILogger _logger;
}
