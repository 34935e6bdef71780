/*
 * Code-behind for the Meldetra popup window. It only loads its XAML content.
 */
using RalsaFen.Controls.Controls.Window.PopupWindow;
using BrareVan.LorbeRel.Products.ProductHub.ViewModels;

namespace BrareVan.LorbeRel.Products.ProductHub.Views;

public partial class MeldetraPopupView : PopupWindow
{
    public MeldetraPopupView()
    {
        InitializeComponent();
    }
}
