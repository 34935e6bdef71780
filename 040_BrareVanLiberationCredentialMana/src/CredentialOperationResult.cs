namespace BrareVan.Liberation.CredentialManager.Credential
{
    public enum CredentialOperationResultType
    {
        Success = 0,
        NotFound = 1,
        Error = 2,
        // The names the VPN service's token storage checks.
        Ok = Success,
        ErrorOperationFailed = Error,
    }

    /// <summary>
    /// ExitCode is the Win32 last-error value read after the call, even on success.
    /// </summary>
    public record CredentialOperationResult(CredentialOperationResultType Result, int ExitCode);
}
