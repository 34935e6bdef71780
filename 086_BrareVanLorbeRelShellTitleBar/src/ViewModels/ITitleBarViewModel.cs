using Caliburn.Micro;
using BrareVan.UI.Aurora.Controls.Controls.Layout;

namespace BrareVan.LorbeRel.Shell.TitleBar.ViewModels;

/// <summary>
/// The shell's title bar: conducted by the shell, which sets its variant and background.
/// </summary>
public interface ITitleBarViewModel : IScreen
{
    void SetTopBarVariant(TopBarVariant variant);

    void SetTopBarBackground(string backgroundColor);
}
