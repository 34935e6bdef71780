/*
 * Shared, stateless availability source that always reports available; the dashboard item uses
 * this instance until its data context provides its own IAvailabilityState, and its single
 * property is constant.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard;

namespace BrareVan.LorbeRel.Products.Dashboard.ViewModels.DefaultStates;

internal class DefaultAvailability : IAvailabilityState, INotifyPropertyChanged
{
    public static readonly DefaultAvailability Instance = new();

    public event PropertyChangedEventHandler PropertyChanged;

    [SuppressMessage("csharpsquid", "S1215", Justification = "Supposed to be overriden by fody")]
    protected virtual void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
    {
        PropertyChanged?.Invoke(this, eventArgs);
    }

    public bool IsAvailable => true;
}
