/*
 * Awaits the rest of the pipeline first, so it inspects the request's final state. When the
 * request ended unsuccessfully and any rotated domain failed with a certificate error, it clears
 * the validator's certificate cache and then notifies with that domain.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Certificate;

using Microsoft.Extensions.Logging;
using Models.Commands;
using Models.Result;
using BrareVan.LorbeRel.Infrastructure.Http.Certificates;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

internal class CertificateErrorHandlingBehaviour : BaseHttpHandler
{
    private readonly ILogger<CertificateErrorHandlingBehaviour> _logger;
    private readonly IInvalidCertificateNotifier _invalidCertificateNotifier;
    private readonly IHttpCertificateValidator _httpCertificateValidator;

    public CertificateErrorHandlingBehaviour(
        ILogger<CertificateErrorHandlingBehaviour> logger,
        IInvalidCertificateNotifier invalidCertificateNotifier,
        IHttpCertificateValidator httpCertificateValidator)
    {
        _logger = logger;
        _invalidCertificateNotifier = invalidCertificateNotifier;
        _httpCertificateValidator = httpCertificateValidator;
    }

    public override async Task Handle(HttpRequestCommand command, CancellationToken ct)
    {
        await Next(command, in ct).ConfigureAwait(false);

        // A successful request skips this check even if an earlier rotated domain had a
        // certificate error.
        var rotatedDomains = command.State.RotatedDomains;

        if (!command.State.IsSuccess)
        {
            var hasInvalidCertificateError = rotatedDomains.Any(x => x.ErrorType == ErrorType.InvalidCertificate);

            if (hasInvalidCertificateError)
            {
                _logger.LogInformation("Domain rotation exhausted with one or more certificate errors. Notifying App of a potential MITM attack. Domains saved: {domains}", rotatedDomains.Length);
                // First cannot throw here because Any already found a match with the same
                // predicate; the order of RotatedDomains decides which domain is reported.
                var firstFailedDomain = rotatedDomains.First(x => x.ErrorType == ErrorType.InvalidCertificate).Domain;

                _httpCertificateValidator.ClearCertificateCache();
                _invalidCertificateNotifier.Notify(firstFailedDomain);
            }
        }
    }
}
