/*
 * Contract for sources that report one named set of supported type names.
 */
#nullable enable
namespace BrareVan.Communication.Pipes.Server;

public interface IProvideServerInfo
{
    TypeSetInformation GetInformation();
}
