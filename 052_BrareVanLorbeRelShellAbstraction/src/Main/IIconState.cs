/*
 * Change-notifying source of the current IconState.Icon value.
 */
using System.ComponentModel;

namespace BrareVan.LorbeRel.Shell.Abstractions.Main;

public interface IIconState : INotifyPropertyChanged
{
    IconState.Icon Icon { get; }
}
