/*
 * Contract for reading a DLL that is embedded as an assembly manifest resource.
 */
using System.Reflection;

namespace BrareVan.LorbeRel.WinTun.Common
{
    interface IResourceExtractor
    {
        byte[] GetDllBytes(Assembly executingAssembly, string dllName, string resourceNameInAssembly);
    }
}
