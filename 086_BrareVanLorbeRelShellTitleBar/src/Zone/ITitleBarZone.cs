using System.Collections.ObjectModel;
using BrareVan.LorbeRel.Shell.TitleBar.ViewModels;

namespace BrareVan.LorbeRel.Shell.TitleBar.Zone;

/// <summary>
/// The title-bar items (buttons, search) built from the title-bar registrations.
/// </summary>
internal interface ITitleBarZone
{
    ReadOnlyObservableCollection<TitleBarContentViewModel> Items { get; }

    void Initialize();
}
