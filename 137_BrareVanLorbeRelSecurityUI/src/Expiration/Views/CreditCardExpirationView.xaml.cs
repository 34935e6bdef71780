/*
 * Code-behind for the credit card expiration banner view, which only loads its XAML.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Security.UI.Expiration.Views;

public partial class CreditCardExpirationView : UserControl
{
    public CreditCardExpirationView()
    {
        InitializeComponent();
    }
}
