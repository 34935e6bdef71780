/*
 * Creates native drop instances bound to a supplied event callback and logger.
 */
using uniffi.dalrofen;

#nullable enable

namespace BrareVan.MelranexDrop.MelranexDropWrap
{
    internal interface IMelranexDropFactory
    {
        uniffi.dalrofen.IDalroFen New(uniffi.dalrofen.EventCallback eventCallback, uniffi.dalrofen.Logger logger);
    }
}
