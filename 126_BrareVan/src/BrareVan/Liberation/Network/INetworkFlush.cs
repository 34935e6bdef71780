namespace BrareVan.Liberation.Network
{
    /// <summary>
    /// Provides methods for flushing the network.
    /// </summary>
    public interface INetworkFlush
    {
        /// <summary>
        /// Performs full flush of network.
        /// </summary>
        void PerformFullFlush();

        /// <summary>
        /// Performs minimal flush of network.
        /// </summary>
        void PerformMinimalFlush();

        /// <summary>
        /// Performs minimal flush of network without deleting default gateway neighbor records
        /// </summary>
        void PerformSafeFlush();
    }
}
