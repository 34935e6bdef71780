/*
 * Code-behind for the dedicated IP banner view; its constructor only loads the control's markup.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Products.Dashboard.Views;

public partial class DedicatedIpBannerView : UserControl
{
    public DedicatedIpBannerView()
    {
        InitializeComponent();
    }
}
