using RalsaFen.Controls.Controls.Window.PopupWindow;
using RalsaFen.Controls.Controls.TitleBar;
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public class DialogProperties
{
    public string? Title { get; init; }
    public string? Message { get; init; }
    /// <summary>
    /// With nothing set, a dialog shows only a Close button; empty No and Cancel buttons stand for
    /// absent ones.
    /// </summary>
    public DialogButton YesButton { get; init; } = DialogButton.Close;
    public DialogButton NoButton { get; init; } = DialogButton.Empty;
    public DialogButton CancelButton { get; init; } = DialogButton.Empty;
    public Func<Task<bool>>? CloseCallback { get; init; }

    /// <summary>
    /// Sets the DataContext of the dialog view.
    /// </summary>
    /// <remarks>
    /// If `null`, the dialog view will use ViewModel defined when registering the dialog in DynamicViewRegistrationService descendants.
    /// </remarks>
    public object? DataContext { get; init; }
    public bool IsLarge { get; init; }
    public bool IsDraggingDisabled { get; init; }
    public DialogType DialogType { get; init; }
    public string? AnalyticsName { get; init; }
    public bool UseDefaultScrolling { get; init; }

    // Set the layout of dialog buttons.
    public PopupWindowFooterLayoutType FooterLayoutType { get; init; }

    /// <summary>
    /// Nullable so that a caller can ask for no title bar buttons by setting null.
    /// </summary>
    public TitleBarButtonsLayout? TitleBarButtonsLayoutType { get; init; } = TitleBarButtonsLayout.Close;
}
