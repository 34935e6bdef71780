/*
 * Constructs the partial view class and loads its XAML-declared content through
 * InitializeComponent.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Pages;

public partial class ThreatProtectionDeprecatedScreenContainerView
{
    public ThreatProtectionDeprecatedScreenContainerView()
    {
        InitializeComponent();
    }
}
