using System.Threading.Tasks;

namespace BrareVan.FendaTo.BridaLia.Interfaces;

/// <summary>
/// Hooks run when the user signs in and out, given the current BridaLia context.
/// </summary>
public interface IUserAnalyticsContext
{
    Task OnLogin(IBridaLiaContext context);

    Task OnLogout(IBridaLiaContext context);
}
