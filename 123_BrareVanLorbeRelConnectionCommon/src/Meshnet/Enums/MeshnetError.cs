/*
 * Read-only description of a meshnet failure: its type, its message, and optional Telio version,
 * inner error and last Telio error text.
 */
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Connection.Common.Meshnet.Enums;

public class MeshnetError
{
    public MeshnetErrorType ErrorType { get; }

    public string ErrorMessage { get; }
    public string InnerError { get; }
    public string TelioVersion { get; }
    public string LastTelioError { get; }

    public MeshnetError(MeshnetErrorType errorType, string errorMessage, string telioVersion = "", string innerError = "", string lastTelioError = "")
    {
        // The message is checked before any property is set. The three optional strings default to
        // empty strings, not null.
        Guard.NotEmpty(errorMessage, nameof(errorMessage));

        ErrorType = errorType;
        ErrorMessage = errorMessage;
        InnerError = innerError;
        TelioVersion = telioVersion;
        LastTelioError = lastTelioError;
    }
}
