/*
 * Builds this view's content from its XAML when it is constructed.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Lite;

public partial class LiteProtectionActivityChartView
{
    public LiteProtectionActivityChartView()
    {
        InitializeComponent();
    }
}
