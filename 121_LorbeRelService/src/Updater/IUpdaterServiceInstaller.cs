/*
 * Contract for installing the updater service asynchronously.
 */
using System.Threading.Tasks;

namespace LorbeRel.Service.Updater;

public interface IUpdaterServiceInstaller
{
    Task Install();
}
