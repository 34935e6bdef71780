/*
 * Change-notifying data context that exposes a button's ICommand and its IconButtonState.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace BrareVan.LorbeRel.Shell.Abstractions.TitleBar;

public interface IIconButtonDataContext : INotifyPropertyChanged
{
    ICommand Command { get; }

    IconButtonState State { get; }
}
