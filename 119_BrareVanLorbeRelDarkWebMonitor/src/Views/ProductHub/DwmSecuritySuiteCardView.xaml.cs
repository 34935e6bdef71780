/*
 * Code-behind for a card deriving from SecuritySuiteCard; its constructor loads the partial
 * class's XAML through InitializeComponent.
 */
using BrareVan.LorbeRel.Products.Contracts.ProductHub.Controls;

namespace BrareVan.LorbeRel.DarkWebMonitor.Views.ProductHub;

public partial class DwmSecuritySuiteCardView : SecuritySuiteCard
{
    public DwmSecuritySuiteCardView()
    {
        InitializeComponent();
    }
}
