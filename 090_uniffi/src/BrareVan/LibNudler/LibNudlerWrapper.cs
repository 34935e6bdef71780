/*
 * Returns the version string from the uniffi.nudler bindings, unchanged.
 */
using System;
using uniffi.nudler;

namespace BrareVan.LibNudler
{
    public static class LibNudlerWrapper
    {
        public static String Version()
        {
            // Nothing is cached; each call queries the bindings again.
            return NudlerMethods.GetVersion();
        }
    }
}
