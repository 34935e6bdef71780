namespace LorbeRel.Core.Models.Settings;

public interface ISplitTunnelingConfigFacade
{
    Task<bool> GetIsEnabled();
}
