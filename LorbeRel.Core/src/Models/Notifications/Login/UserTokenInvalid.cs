namespace LorbeRel.Core.Models.Notifications.Login;

public class UserTokenInvalid : Event
{
}
