/*
 * Holds the settings for the drop component. Each setting has a default, and Validate rejects only
 * a storage path that is null, empty or whitespace.
 */
using System;

namespace BrareVan.MelranexDrop.MelranexDropWrap
{
    public class MelranexDropConfigJson
    {
        public int DirDepthLimit { get; set; } = 5;

        public int ReqConnectionTimeoutMs { get; set; } = 300_000;

        public long TransferFileLimit { get; set; } = 1000L;

        public long TransferIdleLifetimeMs { get; set; } = 25_000L;

        public bool IsMooseProd { get; set; } = false;

        public string MooseEventPath { get; set; } = "";

        public string StoragePath { get; set; } = "";

        public string AppVersion { get; set; } = "";

        /// <summary>
        /// The product is computed in int arithmetic and comes to 1,048,576,000, which is below
        /// int.MaxValue, so it widens to long without overflow; the granularity below is
        /// 104,857,600.
        /// </summary>
        public long ChecksumEventsSizeThreshold { get; set; } = 1024 * 1024 * 1000;

        public long ChecksumEventsGranularity { get; set; } = 1024 * 1024 * 100;

        public void Validate()
        {
            if (string.IsNullOrWhiteSpace(StoragePath)) {
                throw new ArgumentException("MelranexDrop's config StoragePath field is not set", nameof(StoragePath));
            }
        }
    }
}
