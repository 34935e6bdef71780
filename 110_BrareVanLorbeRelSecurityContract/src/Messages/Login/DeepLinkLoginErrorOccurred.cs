using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
///     Event that is broadcast via the Communication.InProcess when there was an error which occurred while processing callback Uri.
/// </summary>
public struct DeepLinkLoginErrorOccurred : IBaseEvent, INotification
{
    /// <summary>
    /// A default instance of this struct skips the constructor and leaves ErrorCode null.
    /// </summary>
    public DeepLinkLoginErrorOccurred(string errorCode)
    {
        ErrorCode = errorCode;
    }

    public string ErrorCode { get; }
}
