/*
 * Supplies two download locations as ResourceUri values: a default URL and a separate URL for
 * retries.
 */
using BrareVan.TelriRen.Shared.Http;
using BrareVan.Validation;

#pragma warning disable CA1812

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Download
{
    internal interface IVpnDownloadUrlProvider
    {
        ResourceUri GetRetryUrl();
        ResourceUri GetDefaultDownloadUrl();
    }
}
