using System.ComponentModel;

namespace BrareVan.LorbeRel.Shell.Abstractions.Main;

/// <summary>
/// Dashboard item availability state.
/// </summary>
public interface IAvailabilityState : INotifyPropertyChanged
{
    /// <summary>
    /// Same shape as the dashboard and settings interfaces but a distinct type.
    /// </summary>
    bool IsAvailable { get; }
}
