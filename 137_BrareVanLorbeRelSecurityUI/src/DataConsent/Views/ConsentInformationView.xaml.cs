using System.Windows.Controls;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.Views;

/// <summary>
/// Interaction logic for ConsentInformationView.xaml
/// </summary>
public partial class ConsentInformationView : UserControl
{
}
