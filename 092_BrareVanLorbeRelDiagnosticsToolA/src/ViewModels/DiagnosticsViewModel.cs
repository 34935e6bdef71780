/*
 * Runs the diagnostics flow: once the warning dialog is confirmed, ExecuteDiagnostics runs on a
 * worker thread, and its result picks a follow-up, such as a popup or opening the logs directory.
 * Each dialog is wrapped in DimScreenMessage true and false, and the run in AppBusyMessage true
 * and false, so the shell dims and busy-aware actions are disabled. The follow-up runs only after
 * busy is cleared, and any failure during the run is logged and replaced by a no-op.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Services;
using BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels.Enums;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;

public class DiagnosticsViewModel : Screen, IHandle<AppBusyMessage>
{
    private readonly ILogger<DiagnosticsViewModel> _logger;
    /// <summary>
    /// One warning instance is reused for every run, so its checkbox choices carry over to the next
    /// dialog.
    /// </summary>
    private readonly DiagnosticsWarningViewModel _diagnosticsWarningViewModel;
    private readonly IDiagnosticsManager _diagnosticsManager;
    private readonly IWindowManager _windowManager;
    private readonly IEventAggregator _eventAggregator;
    private bool _canCollectDiagnostics = true;

    public DiagnosticsViewModel(
        DiagnosticsWarningViewModel diagnosticsWarningViewModel,
        IDiagnosticsManager diagnosticsManager,
        IWindowManager windowManager,
        IEventAggregator eventAggregator,
        ILogger<DiagnosticsViewModel> logger)
    {
        _logger = logger;
        _diagnosticsWarningViewModel = diagnosticsWarningViewModel;
        _diagnosticsManager = diagnosticsManager;
        _windowManager = windowManager;
        _eventAggregator = eventAggregator;
        CollectDiagnosticsCommand = new AsyncRelayCommand(OnCollectDiagnosticsClicked);
    }

    public bool CanCollectDiagnostics
    {
        get => _canCollectDiagnostics;
        set => Set(ref _canCollectDiagnostics, value);
    }

    public IAsyncRelayCommand CollectDiagnosticsCommand { get; }

    public Task HandleAsync(AppBusyMessage message, CancellationToken cancellationToken)
    {
        // This is also cleared by the busy message that this class publishes during its own run.
        CanCollectDiagnostics = message.IsBusy == false;
        return Task.CompletedTask;
    }

    private async Task OnCollectDiagnosticsClicked()
    {
        // Only true, which the warning's ContinueCommand returns, lets the run proceed; false or
        // null from closing the dialog skips it.
        if (await ShowDimmedDialog(_diagnosticsWarningViewModel) is true)
        {
            // The inner await finishes after the finally block has published busy false; the outer
            // await then runs the follow-up, so a result popup appears while the app is not busy.
            await (await GetPostDiagnosticsAction())();
        }
    }

    private async Task<Func<Task>> GetPostDiagnosticsAction()
    {
        try
        {
            await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(true));
            return await DeterminePostDiagnosticsAction(
                _diagnosticsWarningViewModel.IncludeInstalledApps,
                _diagnosticsWarningViewModel.AttachSystemDumps);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, $"Diagnostics failed");
            // Any failure, including the switch's ArgumentOutOfRangeException for an unmapped
            // result, yields a follow-up that does nothing.
            return () => Task.CompletedTask;
        }
        finally
        {
            await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(false));
        }
    }

    /// <summary>
    /// ExecuteDiagnostics runs through Task.Run to keep the UI thread free. For example,
    /// UploadFailed maps to opening the logs directory, and InsufficientDiskSpace maps to nothing.
    /// </summary>
    private async Task<Func<Task>> DeterminePostDiagnosticsAction(
        bool includeInstalledApps,
        bool attachSystemDumps) =>
        await Task.Run(() => _diagnosticsManager.ExecuteDiagnostics(includeInstalledApps, attachSystemDumps)) switch
        {
            DiagnosticsResult.UploadCompleted =>
                async () => await ShowDimmedDialog(new ReportSentPopupViewModel(_diagnosticsManager)),
            DiagnosticsResult.UploadFailed or DiagnosticsResult.CopyToDesktopFailed =>
                _diagnosticsManager.NavigateToLogsDirectory,
            DiagnosticsResult.SavedToDesktop =>
                async () => await ShowDimmedDialog(new UploadToEvriLixPopupViewModel(_diagnosticsManager)),
            DiagnosticsResult.InsufficientDiskSpace =>
                () => Task.CompletedTask,
            _ =>
                throw new ArgumentOutOfRangeException()
        };

    private async Task<bool?> ShowDimmedDialog(Screen screen)
    {
        try
        {
            await _eventAggregator.PublishOnUIThreadAsync(new DimScreenMessage(true));
            // The finally publish removes the dim even if the dialog throws.
            return await _windowManager.ShowDialogAsync(screen);
        }
        finally
        {
            await _eventAggregator.PublishOnUIThreadAsync(new DimScreenMessage(false));
        }
    }
}
