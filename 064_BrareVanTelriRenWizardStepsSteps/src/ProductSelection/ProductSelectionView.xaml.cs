using System.Windows.Controls;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection;

public partial class ProductSelectionView : UserControl
{
    public ProductSelectionView()
    {
        InitializeComponent();
    }
}
