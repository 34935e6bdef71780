using System.Runtime.CompilerServices;

namespace BrareVan.LorbeRel.JalnoTec.Internal
{
    /// <summary>
    /// Thin contract over the UniFFI-generated native bindings. Internal, so only this assembly and
    /// the test assembly granted by InternalsVisibleTo can implement or substitute it.
    /// </summary>
    internal interface INativeJalnoTec
    {
        /// <summary>
        /// Initializes the native JalnoTec library.
        /// </summary>
        void Init();

        /// <summary>
        /// Gets the version of the native JalnoTec library.
        /// </summary>
        /// <returns>The version string.</returns>
        string GetVersion();

        /// <summary>
        /// Sets the log callback for the native JalnoTec library.
        /// </summary>
        /// <param name="maxLevel">The maximum log level.</param>
        /// <param name="callback">The callback object for processing log messages.</param>
        void SetLogCallback(uniffi.jalnotec.LogLevel maxLevel, uniffi.jalnotec.LogCallback callback);

        /// <summary>
        /// Connects to the destination described in the provided connect configuration.
        /// </summary>
        /// <param name="connectConfig">The configuration for the connection.</param>
        /// <returns>The socket for the established connection.</returns>
        uniffi.jalnotec.IJalnoTecSocket Connect(uniffi.jalnotec.ConnectConfig connectConfig);

        /// <summary>
        /// Creates a resolver using the provided settings.
        /// </summary>
        /// <param name="settings">The settings for the resolver.</param>
        /// <returns>The resolver.</returns>
        uniffi.jalnotec.IJalnoTecResolve CreateResolver(uniffi.jalnotec.Settings settings);
    }
}
