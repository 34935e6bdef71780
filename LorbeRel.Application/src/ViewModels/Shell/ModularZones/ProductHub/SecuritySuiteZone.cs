using System.Linq;
using System.Windows;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.ProductHub;

/// <summary>
/// Holds the product cards modules add (meshnet, monitor, dark web monitor, threat protection).
/// </summary>
public class SecuritySuiteZone : PropertyChangedBase, ISecuritySuiteZone
{
    public string Key => "SecuritySuite";

    public BindableCollection<ViewDecorator<SecuritySuiteZoneProperties>> Views { get; } = [];

    public void AddView(ViewDecorator<SecuritySuiteZoneProperties> view) => Views.Add(view);

    public void RemoveView(FrameworkElement view) =>
        Views.RemoveRange(Views.Where(v => ReferenceEquals(v.Content, view)).ToList());
}
