/*
 * Declares applying a dedicated IP data update and returning a boolean outcome.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.DedicatedIp;

public interface IUserDedicatedIpDataManager
{
    bool UpdateDedicatedIPData(DedicatedIPDataResult dedicatedIPDataUpdate);
}
