/*
 * Login progress states, from not initiated through connecting to failure states.
 */
namespace BrareVan.LorbeRel.Security.Authentication.Login.ViewModels;

public enum LoginStatus
{
    NotInitiated,
    Connecting,
    ConnectingNoNet,
    FailedToConnect,
    StartupFailure
}
