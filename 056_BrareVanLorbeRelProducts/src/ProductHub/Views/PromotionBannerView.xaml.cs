/*
 * Code-behind for the promotion banner view. It only loads its XAML.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Products.ProductHub.Views;

public partial class PromotionBannerView : UserControl
{
    public PromotionBannerView()
    {
        InitializeComponent();
    }
}
