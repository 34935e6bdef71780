namespace BrareVan.Communication.UpdateService.Data.Enums;

    /// <summary>
    ///     Defines how product side should handle a downloaded update.
    /// </summary>
    public enum InstallAction
    {
        /// <summary>
        ///     Update should be installed.
        /// </summary>
        Install,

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
