/*
 * Read-only display data for the certificate confirmation dialog: issuer, subject, validity dates
 * and thumbprint, all already formatted as strings by the warning service.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

namespace BrareVan.LorbeRel.Security.Certificates.App.ViewModels;

public class CertificateConfirmationDialogViewModel : BaseMessageBoxViewModel
{
    public CertificateConfirmationDialogViewModel(
        string issuer,
        string issuedTo,
        string validFrom,
        string validTo,
        string thumbprint
    )
    {
        Issuer = issuer;
        IssuedTo = issuedTo;
        ValidFrom = validFrom;
        ValidTo = validTo;
        Thumbprint = thumbprint;
    }

    public string Issuer { get; }

    public string IssuedTo { get; }

    public string ValidFrom { get; }

    public string ValidTo { get; }

    public string Thumbprint { get; }
}
