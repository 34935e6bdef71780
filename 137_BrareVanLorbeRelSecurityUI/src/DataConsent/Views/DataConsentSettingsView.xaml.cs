using System.Windows.Controls;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.Views;

/// <summary>
/// Interaction logic for DataConsentSettingsView.xaml.
/// </summary>
public partial class DataConsentSettingsView : UserControl
{
}
