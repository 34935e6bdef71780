using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

/// <summary>
/// Builds the connect parameters for a picked target.
/// </summary>
public interface IUiConnectionParametersBuilder<in T>
{
    Task<UiConnectParameters> Build(T target, ConnectionSource source, bool isAutoConnect);
}
