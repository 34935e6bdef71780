namespace LorbeRel.Core.Interfaces.ServiceChannelStatus;

public interface IAppLogGetterGrpc
{
    Task<string> GetAppLogs();

    Task<string> GetAppUserJourneyEvents();
}
