/*
 * Contract with three ways to open a URL string, each returning a boolean task.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions;

public interface IBrowser
{
    Task<bool> Open(string url);

    Task<bool> OpenTrustedUrl(string trustedUrl);

    Task<bool> OpenTrustedWebLink(string url);
}
