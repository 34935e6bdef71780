/*
 * Wraps the credential manager so callers get values instead of exceptions or error codes. Reads
 * fall back to an empty Credential, save and delete become booleans, and failures are logged as
 * CredentialManagerException error reports naming the credential.
 */
using System;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.CredentialManager.Credential;
using LorbeRel.Core.Errors;

namespace BrareVan.LorbeRel.Security.Authentication;

internal class CredentialManagerWrapper : ICredentialManagerWrapper
{
    private readonly ILogger<CredentialManagerWrapper> _logger;
    private readonly ICredentialManager _credentialManager;

    public CredentialManagerWrapper(ICredentialManager credentialManager, ILogger<CredentialManagerWrapper> logger)
    {
        _logger = logger;
        _credentialManager = credentialManager;
    }

    /// <summary>
    /// Any exception from the manager is logged and swallowed; the caller receives new Credential()
    /// and cannot tell a failed read from that empty value.
    /// </summary>
    public Credential Get(string name)
    {
        try
        {
            return _credentialManager.Get(name);
        }
        catch (Exception origin)
        {
            var errMsg = $"Failed to get credentials by name : {name}.";
            _logger.LogErrorReport(new CredentialManagerException(errMsg, origin), errMsg);
            return new Credential();
        }
    }

    public bool Save(string name, string userName, string credential)
    {
        var result = _credentialManager.Save(name, userName, credential);
        // Results other than Error return true only for Success, so another non-error result type
        // gives false without a log entry; Error logs the exit code and returns false.
        if (result.Result != CredentialOperationResultType.Error)
        {
            return result.Result == CredentialOperationResultType.Success;
        }

        var errMsg = $"Failed to save credential {name}. Error code: {result.ExitCode}.";
        _logger.LogErrorReport(new CredentialManagerException(errMsg), errMsg);
        return false;
    }

    public bool Delete(string name)
    {
        var result = _credentialManager.Delete(name);
        // Same mapping as Save: Success gives true, Error is logged with its exit code, other
        // results give false.
        if (result.Result != CredentialOperationResultType.Error)
        {
            return result.Result == CredentialOperationResultType.Success;
        }

        var errMsg = $"Failed to delete credential {name}. Error code: {result.ExitCode}.";
        _logger.LogErrorReport(new CredentialManagerException(errMsg), errMsg);
        return false;
    }
}
