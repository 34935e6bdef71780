/*
 * Code-behind partial class for the billing alert user control.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Security.UI.Account.Views;

public partial class BillingAlertView : UserControl
{
    public BillingAlertView()
    {
    }
}
