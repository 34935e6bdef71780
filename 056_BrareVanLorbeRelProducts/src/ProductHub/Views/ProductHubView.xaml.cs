/*
 * Code-behind for the product hub view. It only loads its XAML.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Products.ProductHub.Views;

public partial class ProductHubView : UserControl
{
    public ProductHubView()
    {
        InitializeComponent();
    }
}
