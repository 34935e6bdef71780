using System;

namespace UpdaterWindowsService
{
    internal static class Constants
    {
        /// <summary>How often the products are looked at; each is checked once its own poll interval has passed.</summary>
        public static readonly TimeSpan UpdateCheckingInterval = TimeSpan.FromMinutes(1);

        /// <summary>How long a notice to the product may take.</summary>
        public static readonly TimeSpan IpcTimeout = TimeSpan.FromSeconds(5);
    }
}
