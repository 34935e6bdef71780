/*
 * Popup that shows the number held by the diagnostics manager after an upload, with a copy button
 * that switches to "Copied!" for 1.5 seconds. A DispatcherTimer restores the button. The timer is
 * subscribed on activation, and it is stopped and unsubscribed on deactivation. The button's
 * cursor doubles as the flag that a copy message is already showing.
 */
using System.Windows.Threading;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Services;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;

public class ReportSentPopupViewModel : Screen
{
    public IAsyncRelayCommand CloseCommand { get; }

    public ReportSentPopupViewModel(IDiagnosticsManager diagnosticsManager)
    {
        // The nullable value must be set before this popup is built; Value throws otherwise.
        _ticketNumber = diagnosticsManager.ZendeskTicketNumber!.Value;
        
        CloseCommand = new AsyncRelayCommand(async () => await TryCloseAsync(true));
    }

    private int _ticketNumber;

    public int TicketNumber
    {
        get => _ticketNumber;
        set => Set(ref _ticketNumber, value);
    }

    /// <summary>
    /// The static duration below is initialized before any instance field, so the interval is 1.5
    /// seconds despite the declaration order.
    /// </summary>
    private readonly DispatcherTimer _timer = new()
    {
        Interval = _copiedMessageShowDuration
    };

    private string _copyButtonText = CopyTicketText;
    public string CopyButtonText
    {
        get => _copyButtonText;
        set => Set(ref _copyButtonText, value);
    }

    private System.Windows.Input.Cursor _copyButtonCursor = System.Windows.Input.Cursors.Hand;
    public System.Windows.Input.Cursor CopyButtonCursor
    {
        get => _copyButtonCursor;
        set => Set(ref _copyButtonCursor, value);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        // Removing the handler first keeps a second activation from attaching it twice.
        _timer.Tick -= TimerElapsed;
        _timer.Tick += TimerElapsed;
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        _timer.Stop();
        _timer.Tick -= TimerElapsed;
        await base.OnDeactivateAsync(close, cancellationToken);
    }

    public void OnCopyToClipboardClicked()
    {
        // The Arrow cursor means "Copied!" is still shown, so repeat clicks within the 1.5 seconds
        // are ignored.
        if (CopyButtonCursor == System.Windows.Input.Cursors.Arrow)
        {
            return;
        }

        _timer.Start();
        System.Windows.Clipboard.SetDataObject(TicketNumber.ToString());
        UpdateCopyText(CopiedText, System.Windows.Input.Cursors.Arrow);
    }

    private static readonly TimeSpan _copiedMessageShowDuration = TimeSpan.FromSeconds(1.5);

    private void TimerElapsed(object? sender, EventArgs e)
    {
        UpdateCopyText(CopyTicketText, System.Windows.Input.Cursors.Hand);
        _timer.Stop();
    }

    private void UpdateCopyText(string text, System.Windows.Input.Cursor cursor)
    {
        CopyButtonText = text;
        CopyButtonCursor = cursor;
    }

    private const string CopyTicketText = "Copy";
    private const string CopiedText = "Copied!";
}
