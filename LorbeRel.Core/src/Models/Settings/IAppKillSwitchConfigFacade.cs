namespace LorbeRel.Core.Models.Settings;

public interface IAppKillSwitchConfigFacade
{
    Task<bool> GetIsEnabled();
}
