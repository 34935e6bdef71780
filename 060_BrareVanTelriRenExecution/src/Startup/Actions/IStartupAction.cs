/*
 * Contract for startup work, where Weight chooses sequential order or concurrent execution.
 */
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Execution.Startup.Actions;

public interface IStartupAction
{
	int Weight { get; }

	Task Execute();
}
