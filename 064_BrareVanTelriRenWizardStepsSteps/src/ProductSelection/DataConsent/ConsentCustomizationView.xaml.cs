/*
 * Code-behind for a WPF user control; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent;

public partial class ConsentCustomizationView : UserControl
{
    public ConsentCustomizationView()
    {
        InitializeComponent();
    }
}
