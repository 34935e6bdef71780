/*
 * Event that carries the error code of a failed deep-link login.
 */
#nullable enable

using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public readonly struct DeepLinkLoginErrorOccurred(string errorCode) : IBaseEvent
{
    public string ErrorCode { get; } = errorCode;
}
