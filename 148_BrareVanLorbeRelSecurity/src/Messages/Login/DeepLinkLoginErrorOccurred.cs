/*
 * MediatR notification carrying an error code string from a deep-link login; being a struct, a
 * default instance has a null ErrorCode.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Messages.Login
{
    public struct DeepLinkLoginErrorOccurred : INotification, IBaseEvent
    {
        public string ErrorCode { get; }

        public DeepLinkLoginErrorOccurred(string errorCode)
        {
            ErrorCode = errorCode;
        }
    }
}
