using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Servers;

/// <summary>
/// Offers the user a reconnect when the server went away: by a system notification (false when that
/// route is not available) or inside the app.
/// </summary>
public interface IServerUnavailableHandler
{
    Task<bool> SuggestReconnectViaNotification();

    Task SuggestReconnectViaApp();
}
