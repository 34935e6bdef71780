using System.Windows.Controls;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.Views;

/// <summary>
/// Interaction logic for ConsentCustomizationView.xaml.
/// </summary>
public partial class ConsentCustomizationView : UserControl
{
}
