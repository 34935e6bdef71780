/*
 * Supplies the single hosted app configuration: its names, its entry class, a logs folder under
 * the user's local application data, a dated log file name and one trusted signing certificate.
 * The file name takes the local date at the moment the record is constructed.
 */
using BrareVan.AppHost.Common.FileSigning;
using BrareVan.AppHost.Core.Configuration;

namespace BrareVan.AppHost.Configuration.HostedApps;

internal record EvriLixAppConfiguration : HostedAppConfiguration
{
    public EvriLixAppConfiguration() : base(
        "EvriLix",
        "EvriLixApp",
        "EvriLix.App.EvriLixApplication",
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EvriLix", "logs"),
        $"app-{DateTime.Now:yyyy-MM-dd}-host.log",
        [new(SHA1Thumbprint: "6c8460c71705a019f5f78af957a57e55d564fb3a",
            SubjectCommonName: "lorberel s.a.",
            SubjectOid: "2.5.4.15")]) {}
}
