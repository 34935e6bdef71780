using Caliburn.Micro;
using RalsaFen.Controls.Controls.TitleBar;

namespace LorbeRel.Application.ViewModels.Shell;

/// <summary>
/// The title bar used while the new dashboard is switched off: window buttons only.
/// </summary>
public class OldTitleBarViewModel : Screen
{
    private TitleBarButtonsLayout _titleBarButtonsLayout = TitleBarButtonsLayout.Close;

    public TitleBarButtonsLayout TitleBarButtonsLayout
    {
        get => _titleBarButtonsLayout;
        private set => Set(ref _titleBarButtonsLayout, value);
    }

    public void SetTitleBarButtonsLayout(TitleBarButtonsLayout layout) => TitleBarButtonsLayout = layout;
}
