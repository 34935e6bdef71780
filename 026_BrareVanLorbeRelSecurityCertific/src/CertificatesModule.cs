/*
 * Registers the certificate app services for dependency injection: the event-raising validator,
 * the untrusted-certificate warning service and its event handler binding, followed by the core
 * certificate registrations.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Certificates.App.Services;
using BrareVan.LorbeRel.Security.Certificates.App.Validation;
using BrareVan.LorbeRel.Security.Certificates.Contracts;
using BrareVan.LorbeRel.Security.Certificates.Core;
using BrareVan.LorbeRel.Security.Certificates.Core.Models;

namespace BrareVan.LorbeRel.Security.Certificates.App;

public static class CertificatesModule
{
    public static IServiceCollection AddCertificates(this IServiceCollection services)
    {
        // The handler is registered through a factory that resolves the already registered
        // singleton, so the event pipeline and direct users of UntrustedCertificateWarningService
        // share one instance, including its IsAppReady flag.
        services.AddSingleton<ICertificateValidator, EventableCertificateValidator>()
            .AddSingleton<UntrustedCertificateWarningService>()
            .AddSingleton<IEventHandler<CertificateNotFound>>(sp => sp.GetRequiredService<UntrustedCertificateWarningService>());

        Core.CertificatesModule.AddCertificates(services);

        return services;
    }
}
