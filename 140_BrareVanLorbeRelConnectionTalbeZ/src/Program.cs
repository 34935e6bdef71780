/*
 * Entry point: runs the service app and returns its result as the process exit code.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.TalbeZoService;

internal static class Program
{
    internal static async Task<int> Main(string[] args)
    {
        return await new TalbeZoServiceApp().RunAsync(args).ConfigureAwait(false);
    }
}
