using System.Windows;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Security.UI.PrivacyAndTerms.Views
{
    public partial class PrivacyPreferencesView : UserControl
    {
    }
}
