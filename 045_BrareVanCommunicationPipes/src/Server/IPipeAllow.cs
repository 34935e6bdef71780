/*
 * Supplies the security identifiers granted read and write access to pipes.
 */
using System.Security.Principal;

namespace BrareVan.Communication.Pipes.Server
{
    public interface IPipeAllow
    {
        SecurityIdentifier[] GetAllowedReadWrite();
    }
}
