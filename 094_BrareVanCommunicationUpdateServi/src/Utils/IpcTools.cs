using System;

namespace BrareVan.Communication.UpdateService.Utils
{
    /// <summary>
    /// Provides tools for Inter-Process Communication (IPC) within the Communication Service.
    /// </summary>
    public static class IpcTools
    {
        /// <summary>
        /// Generates an endpoint string from a session represented by a byte array.
        /// </summary>
        /// <param name="bytes">
        /// The byte array representing the session.
        /// </param>
        /// <returns>
        /// A string representing the endpoint derived from the session.
        /// </returns>
        public static string EndpointFromSession(byte[] bytes)
        {
            // new Guid(byte[]) requires exactly 16 bytes and throws ArgumentException otherwise;
            // null throws ArgumentNullException. The byte order follows the Guid constructor, so
            // the text differs from a plain hex dump of the array.
            return EndpointFromSession(new Guid(bytes));
        }

        /// <summary>
        /// Converts a <see cref="Guid"/> to an endpoint string in the format "N" (no dashes).
        /// </summary>
        /// <param name="guid">
        /// The GUID to convert to an endpoint string.
        /// </param>
        /// <returns>
        /// A string representation of the GUID in the format "N".
        /// </returns>
        public static string EndpointFromSession(Guid guid)
        {
            // Format "N" yields 32 lowercase hex digits with no dashes or braces, so equal
            // sessions always map to the same endpoint string.
            return guid.ToString("N");
        }
    }
}
