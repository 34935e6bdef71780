/*
 * Registers the certificate validation services with dependency injection through one public entry
 * point, AddCertificates, which chains private helpers and then binds two configuration types. The
 * core validator is added only if none is registered yet, and is then wrapped by the pinning
 * decorator. The analytics service is wrapped by its throttling decorator, and the
 * invalid-certificate notifier replaces any earlier registration. TimeProvider is registered as
 * the system clock, so code that needs the time can get it by injection.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Certificate;
using BrareVan.LorbeRel.Infrastructure.Pdp.Extensions;
using BrareVan.LorbeRel.JalnoTec.Extensions;
using BrareVan.LorbeRel.Security.Certificates.Contracts;
using BrareVan.LorbeRel.Security.Certificates.Contracts.Configs;
using BrareVan.LorbeRel.Security.Certificates.Core.Analytics;
using BrareVan.LorbeRel.Security.Certificates.Core.Analytics.Throttling;
using BrareVan.LorbeRel.Security.Certificates.Core.Models;
using BrareVan.LorbeRel.Security.Certificates.Core.Repositories;
using BrareVan.LorbeRel.Security.Certificates.Core.Services;
using BrareVan.LorbeRel.Security.Certificates.Core.Validation;

namespace BrareVan.LorbeRel.Security.Certificates.Core;

public static class CertificatesModule
{
    public static IServiceCollection AddCertificates(this IServiceCollection services)
    {
        return services
            .TryAddCoreValidators()
            .AddCommonServices()
            .BindOptions<CertificatesConfig>("Certificates")
            .BindOptions<CertificateValidationFeatureConfig>("SharedConfig");
    }

    private static IServiceCollection TryAddCoreValidators(this IServiceCollection services)
    {
        services.TryAddSingleton<ICertificateValidator, CertificateValidator>();
        // This must run after the TryAdd so there is a registration to wrap; resolving
        // ICertificateValidator then yields PinnedCertificateValidator around whichever validator
        // was registered first.
        services.Decorate<ICertificateValidator, PinnedCertificateValidator>();

        return services;
    }

    private static IServiceCollection AddCommonServices(this IServiceCollection services)
    {
        return services
            .AddSingleton<ICertificatesRepository, EmbeddedCertificatesRepository>()
            .AddPublicKeyPinProvider()
            .AddCertificateValidator<HttpCertificateValidator>()
            .AddPeerCertificateValidator<JalnoTecHttpCertificateValidator>()
            .AddInvalidCertificateNotifier<InvalidCertificateNotifier>()
            .AddSingleton<IEventHandler<CertificateValidationExceptionOccurred>,
                CertificateValidationExceptionHandler>()
            .AddSingleton<IFileSigningValidatorWrapper, FileSigningValidatorWrapper>()
            .AddSingleton<TimeProvider>(TimeProvider.System)
            .AddSingleton<ICertificateAnalytics, CertificateAnalytics>()
            .Decorate<ICertificateAnalytics, ThrottledCertificateAnalytics>();
    }

    private static IServiceCollection AddInvalidCertificateNotifier<T>(this IServiceCollection services)
        where T : class, IInvalidCertificateNotifier
    {
        // Clearing first leaves exactly one notifier even when another module already registered
        // one, since a plain AddSingleton would only append another.
        services.RemoveAll<IInvalidCertificateNotifier>();
        return services.AddSingleton<IInvalidCertificateNotifier, T>();
    }
}
