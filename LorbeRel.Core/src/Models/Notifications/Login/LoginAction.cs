namespace LorbeRel.Core.Models.Notifications.Login;

public enum LoginAction
{
    None,
    Login,
    SignUp
}
