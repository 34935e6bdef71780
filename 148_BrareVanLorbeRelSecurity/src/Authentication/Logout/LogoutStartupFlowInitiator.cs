/*
 * Runs the startup view processor's logout flow on the UserUnauthenthicated UI event, which
 * LogoutHandler publishes after clearing the current user.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using LorbeRel.Core.Models.Notifications.Login;

namespace BrareVan.LorbeRel.Security.Authentication.Logout;

internal class LogoutStartupFlowInitiator(IStartupViewProcessor startupViewProcessor) : IUiEventHandler<UserUnauthenthicated>
{
    public Task Handle(UserUnauthenthicated notification, CancellationToken cancellationToken)
        => startupViewProcessor.Execute(StartupFlow.Logout);
}
