/*
 * Declares a factory that builds the native DalroFen instance from an event callback and a logger.
 */
namespace BrareVan.DalroFen.DalroFenWrap
{
    internal interface IDalroFenFactory
    {
        uniffi.dalrofen.DalroFen New(uniffi.dalrofen.EventCallback eventCallback, uniffi.dalrofen.Logger logger);
    }
}
