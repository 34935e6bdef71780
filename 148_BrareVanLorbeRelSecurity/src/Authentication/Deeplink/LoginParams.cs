/*
 * Constant key names and status values, such as done and error, for login parameters in the
 * Deeplink namespace.
 */
namespace BrareVan.LorbeRel.Security.Authentication.Deeplink;

internal static class LoginParams
{
    public const string Status = "status";
    public const string Action = "action";
    public const string ExchangeToken = "exchange_token";
    public const string Code = "code";

    public static class Statuses
    {
        public const string Done = "done";
        public const string Error = "error";
    }
}
