using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BrareVan.LorbeRel.Shell.Abstractions.Main;

/// <summary>
/// Base of the small tab state objects; PropertyChanged.Fody weaves the setters to call OnPropertyChanged.
/// </summary>
public abstract class BasePropertyChanged : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
