namespace LorbeRel.Core.Models.Notifications.Login;

public class ValidateUserAuthenticationTokenMessagingBusEvent : Event
{
}
