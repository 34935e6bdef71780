/*
 * Declares a manager that loads an application service from its description.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions
{
    public interface IApplicationServiceManager
    {
        void Load(IApplicationServiceInfo serviceInfo);
    }
}
