using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.Startup;

/// <summary>
/// Defines startup view processor, that handles <see cref="StartupFlow">startup flow</see>
/// </summary>
public interface IStartupViewProcessor
{
    /// <summary>
    /// Executes startup view processor with passed startup view flow
    /// </summary>
    /// <param name="flow">Startup flow, that described how to handle ui</param>
    /// <returns>None</returns>
    Task Execute(StartupFlow flow);
}
