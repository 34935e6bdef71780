/*
 * Code-behind for the container view, with only an empty constructor.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Security.UI.PrivacyAndTerms.Views;

public partial class PrivacyAndTermsContainerView : UserControl
{
    public PrivacyAndTermsContainerView() { }
}
