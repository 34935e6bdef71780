/*
 * Two login view states, Default and NoNetwork, with fixed values zero and one.
 */
namespace BrareVan.LorbeRel.Security.Authentication.Login.ViewModels;

public enum LoginViewModelState
{
    Default = 0,
    NoNetwork = 1
}
