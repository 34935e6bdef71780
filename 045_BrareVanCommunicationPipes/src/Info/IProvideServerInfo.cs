/*
 * Contract returning the type set information a server provides.
 */
namespace BrareVan.Communication.Pipes.Info
{
    public interface IProvideServerInfo
    {
        TypeSetInformation GetInformation();
    }
}
