/*
 * Code-behind for a UserControl view that only loads its XAML markup when constructed.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main;

public partial class QuarinorAiView : UserControl
{
    public QuarinorAiView() => InitializeComponent();
}
