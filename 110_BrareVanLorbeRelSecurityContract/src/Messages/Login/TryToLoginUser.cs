/*
 * UI event carrying the LoginAction for a login try, published as a MediatR notification; as a
 * struct, a default instance leaves LoginAction at its default value.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Login;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login
{
    public struct TryToLoginUser : INotification, IUiEvent
    {
        public LoginAction LoginAction { get; }

        public TryToLoginUser(LoginAction loginAction)
        {
            LoginAction = loginAction;
        }
    }
}
