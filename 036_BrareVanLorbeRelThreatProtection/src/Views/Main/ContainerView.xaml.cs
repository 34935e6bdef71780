/*
 * Code-behind for a WPF UserControl view; its constructor does no work.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main;

public partial class ContainerView : UserControl
{
    public ContainerView()
    {
    }
}
