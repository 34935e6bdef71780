namespace BrareVan.Communication.UpdateService.Data.Enums;

    /// <summary>
    ///     Defines how product side should handle a found update.
    /// </summary>
    public enum DownloadAction
    {
        /// <summary>
        ///     Update should be downloaded.
        /// </summary>
        Download,

        /// <summary>
        ///     Update should be cancelled.
        /// </summary>
        Cancel,

        /// <summary>
        /// Serialized as its numeric position, which is 2, so reordering these members changes the
        /// value sent on the wire.
        /// </summary>
        PostponeTillReboot
    }
