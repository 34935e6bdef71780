using System.Windows;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Security.Authentication.Login.Views;

/// <summary>
/// Interaction logic for LoginTroubleshootingModalView.xaml
/// </summary>
public partial class LoginTroubleshootingModalView : UI.Aurora.Controls.Controls.Layout.Modal
{
}
