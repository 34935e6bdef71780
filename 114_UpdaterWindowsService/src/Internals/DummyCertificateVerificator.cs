/*
 * Replaces signature verification by logging a warning and accepting every file, so an installer
 * built with it never rejects a package on signature grounds.
 */
using Melranex.Logging.Abstractions;
using Melranex.Logging;
using UpdaterWindowsService.Interfaces.Internals;

namespace UpdaterWindowsService.Internals;

internal class DummyCertificateVerificator : ICertificateVerificator
{
    private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();
    public bool VerifyFileSignature(string fileName)
    {
        _logger.Warn("File signature check is disabled in this build.");
        return true;
    }
}
