using BrareVan.CalroRio.State;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Implementation;

/// <summary>
/// Unlike CalroRioError, this accepts an empty or null message.
/// </summary>
public class CalroRioVpnManagerError
{
    public CalroRioVpnManagerError(CalroRioErrorType errorType, string errorMessage, string innerError = "")
    {
        ErrorType = errorType;
        ErrorMessage = errorMessage;
        InnerError = innerError;
    }

    public CalroRioErrorType ErrorType { get; }

    public string ErrorMessage { get; }

    public string InnerError { get; }
}
