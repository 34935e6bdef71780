using System.Windows.Controls;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.Views;

/// <summary>
/// Interaction logic for ConsentScreenView.xaml.
/// </summary>
public partial class ConsentScreenView : UserControl
{
}
