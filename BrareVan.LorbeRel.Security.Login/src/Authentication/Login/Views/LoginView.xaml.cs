using System.Windows.Controls;

namespace BrareVan.LorbeRel.Security.Authentication.Login.Views;

/// <summary>
/// Interaction logic for LoginView.xaml
/// </summary>
public partial class LoginView : UserControl
{
}
