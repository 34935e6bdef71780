/*
 * Code-behind that only loads this control's XAML, built on the SecuritySuiteCard base control.
 */
using BrareVan.LorbeRel.Products.Contracts.ProductHub.Controls;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Views.ProductHub;

public partial class DwmSecuritySuiteCardView : SecuritySuiteCard
{
    public DwmSecuritySuiteCardView() => InitializeComponent();
}
