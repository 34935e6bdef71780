using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Zone.Views;

/// <summary>
/// Interaction logic for MonitorZoneView.xaml.
/// </summary>
public partial class MonitorZoneView : UserControl
{
    /// <summary>
    /// Loads MonitorZoneView.xaml, whose markup declares no child elements.
    /// </summary>
    public MonitorZoneView()
    {
        InitializeComponent();
    }
}
