/*
 * Immutable description of a meshnet failure: its type, its message and optional version and inner
 * error details.
 */
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

public class MeshnetError
{
    public MeshnetErrorType ErrorType { get; }
    public string ErrorMessage { get; }
    public string InnerError { get; }
    public string TelioVersion { get; }
    public string LastTelioError { get; }

    public MeshnetError(
        MeshnetErrorType errorType,
        string errorMessage,
        string telioVersion = "",
        string innerError = "",
        string lastTelioError = "")
    {
        // The message is checked with Guard.NotEmpty before any property is assigned. The three
        // optional strings default to empty rather than null.
        Guard.NotEmpty(errorMessage);

        ErrorType = errorType;
        ErrorMessage = errorMessage;
        InnerError = innerError;
        TelioVersion = telioVersion;
        LastTelioError = lastTelioError;
    }
}
