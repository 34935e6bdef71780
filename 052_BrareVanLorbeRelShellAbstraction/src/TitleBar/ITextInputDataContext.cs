/*
 * Change-notifying data context with a readable and writable Value string.
 */
using System.ComponentModel;

namespace BrareVan.LorbeRel.Shell.Abstractions.TitleBar;

public interface ITextInputDataContext : INotifyPropertyChanged
{
    public string Value { get; set; }
}
