/*
 * Code-behind that only builds the view's XAML-defined content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main;

public partial class QuarinorAiView : UserControl
{
    public QuarinorAiView()
    {
        InitializeComponent();
    }
}
