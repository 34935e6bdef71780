/*
 * Code-behind for the dialog window that binds its XAML to an InfoDialogViewModel.
 */
using System.Windows;

namespace BrareVan.TelriRen.WizardSteps.Dialogs;

public partial class InfoDialogView
{
    public InfoDialogView(InfoDialogViewModel infoDialogViewModel)
    {
        InitializeComponent();
        DataContext = infoDialogViewModel;
    }
}
