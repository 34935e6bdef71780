/*
 * Contract for saving or deleting a named credential with its user name, each returning a bool
 * result.
 */
using System.Threading.Tasks;

namespace LorbeRel.Service.Authorization;

public interface IWcmTokenStorage
{
    Task<bool> Save(string name, string userName, string credential);

    Task<bool> Delete(string name);
}
