using BrareVan.Communication.Ipc.Core.Abstract;

namespace BrareVan.Communication.UpdateService.Data.Json;

    /// <summary>
    ///     Data model universal for several requests.
    /// </summary>
    public class SimpleServerRequestMessage : SessionMessage
    {
    }
