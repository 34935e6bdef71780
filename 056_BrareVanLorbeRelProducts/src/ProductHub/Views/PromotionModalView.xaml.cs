/*
 * Code-behind for the promotion modal. The constructor only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Controls.Layout;

namespace BrareVan.LorbeRel.Products.ProductHub.Views;

public partial class PromotionModalView : Modal
{
    public PromotionModalView() => InitializeComponent();
}
