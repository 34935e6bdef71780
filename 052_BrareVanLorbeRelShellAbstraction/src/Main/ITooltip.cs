/*
 * Change-notifying source of tooltip text.
 */
using System.ComponentModel;

namespace BrareVan.LorbeRel.Shell.Abstractions.Main;

public interface ITooltip : INotifyPropertyChanged
{
    string TooltipText { get; }
}
