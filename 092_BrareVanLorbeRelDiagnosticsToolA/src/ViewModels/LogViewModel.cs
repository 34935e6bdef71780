/*
 * Keeps formatted log lines in a bindable collection and tracks the diagnostics state across a
 * busy run. A busy-true message clears the lines and sets Executing. Lines logged during the run
 * may set Failed, and busy false then settles the state from Failed and from whether any lines
 * exist.
 */
using BrareVan.Infrastructure.Logging.MethodCall.Models;
using BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels.Enums;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;

public class LogViewModel : Screen, IHandle<AppBusyMessage>
{
    public BindableCollection<string> Items { get; } = new();

    private bool _isLogVisible;
    public bool IsLogVisible
    {
        get => _isLogVisible;
        set => Set(ref _isLogVisible, value);
    }

    private CurrentDiagnosticsState _currentDiagnosticsState;
    public CurrentDiagnosticsState CurrentDiagnosticsState
    {
        get => _currentDiagnosticsState;
        set => Set(ref _currentDiagnosticsState, value);
    }

    public void Log(MethodCallEventData logEventInfo)
    {
        // The exception's message is appended to the text: the message "Flush" with the exception
        // "Denied" becomes "Flush. Exception: Denied."
        Log(logEventInfo.LogLevel, logEventInfo.Exception == null ? logEventInfo.Message : (logEventInfo.Message + ". Exception: " + logEventInfo.Exception.Message + "."));
    }

    public Task HandleAsync(AppBusyMessage message, CancellationToken cancellationToken)
    {
        // Each run starts with an empty list, and Executing replaces any Failed state left from
        // the previous run.
        if (message.IsBusy)
        {
            Items.Clear();
        }

        // After a run, a logged error keeps the state Failed; otherwise an empty log means nothing
        // was reported, so the state returns to NotStarted rather than Completed.
        CurrentDiagnosticsState = message.IsBusy
            ? CurrentDiagnosticsState.Executing
            : CurrentDiagnosticsState == CurrentDiagnosticsState.Failed ? CurrentDiagnosticsState.Failed
            : Items.Any() ? CurrentDiagnosticsState.Complete : CurrentDiagnosticsState.NotStarted;
        return Task.CompletedTask;
    }

    public void ExpandLogs()
    {
        IsLogVisible = !IsLogVisible;
    }

    private void Log(LogLevel logLevel, string message)
    {
        // A null or empty message adds no line and does not change the state.
        if (string.IsNullOrEmpty(message))
        {
            return;
        }

        switch (logLevel)
        {
            // Only Error changes the state: it marks the run Failed and expands the log.
            case LogLevel.Error: CurrentDiagnosticsState = CurrentDiagnosticsState.Failed; IsLogVisible = true; break;
        }

        const string logFormat = "{0}: {1}";
        // This produces lines such as "Error: Flush. Exception: Denied."
        Items.Add(string.Format(logFormat, logLevel.ToString(), message));
    }
}
