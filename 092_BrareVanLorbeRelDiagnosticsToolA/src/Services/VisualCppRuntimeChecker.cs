/*
 * Decides whether to offer the Visual C++ runtime popup by probing the libsodium native library.
 * It calls for the library's version and treats any exception, an empty string or an unparseable
 * version as a failed call. A failure is logged and returns true, and a successful call returns
 * false.
 */
using Microsoft.Extensions.Logging;
using Sodium;
using System;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Services;

internal class VisualCppRuntimeChecker : IVisualCppRuntimeChecker
{
    private readonly ILogger<VisualCppRuntimeChecker> _logger;

    public VisualCppRuntimeChecker(ILogger<VisualCppRuntimeChecker> logger)
    {
        _logger = logger;
    }

    public bool ShouldShowPopup()
    {
        try
        {
            var libSodiumVersion = SodiumCore.SodiumVersionString();
            if (string.IsNullOrEmpty(libSodiumVersion))
            {
                throw new InvalidOperationException("libSodium was returning an empty string.");
            }

            // Version.TryParse needs at least major and minor parts, so "1.0.18" passes while "1"
            // or arbitrary text counts as a failure.
            if (!Version.TryParse(libSodiumVersion, out var _))
            {
                throw new InvalidOperationException($"libSodium was returning an invalid version: '{libSodiumVersion}'.");
            }

            _logger.LogInformation("Call to libSodium was successful.");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Cannot call Sodium");
            return true;
        }

        return false;
    }
}
