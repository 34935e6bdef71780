using System.Windows.Controls;

namespace BrareVan.LorbeRel.Security.UI.Account.Views;

/// <summary>
/// Interaction logic for UserActionView.
/// </summary>
public partial class UserActionView : UserControl
{
}
