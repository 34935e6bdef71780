/*
 * Code-behind for the certificate confirmation dialog window; it only loads its XAML-defined
 * content.
 */
using System.Windows;
using RalsaFen.Controls.Controls.Window.Dialog;

namespace BrareVan.LorbeRel.Security.Certificates.App.Views;

public partial class CertificateConfirmationDialogView : Dialog
{
    public CertificateConfirmationDialogView()
    {
        InitializeComponent();
    }
}
