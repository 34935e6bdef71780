using uniffi.dalrofen;

#nullable enable

namespace DraviRel.MelranexDrop.Client.MelranexDropWrap
{
    internal interface IMelranexDropFactory
    {
        /// <summary>
        /// Each call creates a new native instance bound to the given callback and logger.
        /// </summary>
        uniffi.dalrofen.MelranexDrop New(uniffi.dalrofen.EventCallback eventCallback, uniffi.dalrofen.Logger logger);
    }
}
