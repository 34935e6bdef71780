/*
 * Registers the certificate services with Autofac. The repository, validator and analytics are
 * single instances, with PinnedCertificateValidator wrapping the validator and
 * ThrottledCertificateAnalytics wrapping the analytics, so resolving either interface returns the
 * decorator around the shared inner instance. The exception handler is registered under all its
 * interfaces with the default per-resolve lifetime.
 */
using Autofac;
using BrareVan.LorbeRel.Security.Certificates;
using BrareVan.LorbeRel.Security.Certificates.Analytics;
using BrareVan.LorbeRel.Security.Certificates.Analytics.Throttling;
using BrareVan.LorbeRel.Security.Contracts.Certificates;

namespace BrareVan.LorbeRel.Security;

public class CertificatesModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<EmbeddedCertificatesRepository>()
            .As<ICertificatesRepository>()
            .SingleInstance();

        builder.RegisterType<CertificateValidator>()
            .As<ICertificateValidator>()
            .SingleInstance();

        builder.RegisterDecorator<PinnedCertificateValidator, ICertificateValidator>();

        builder.RegisterType<CertificateValidationExceptionHandler>()
            .AsImplementedInterfaces();

        builder.RegisterType<CertificateAnalytics>()
            .As<ICertificateAnalytics>()
            .SingleInstance();

        builder.RegisterDecorator<ThrottledCertificateAnalytics, ICertificateAnalytics>();
    }
}
