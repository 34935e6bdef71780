/*
 * Holds the wrapper version that the four-argument Init passes to the native library.
 */
using System;

namespace BrareVan.FendaTo.ThreatProtectionApp
{
    public static class FendaToVersion
    {
        public static string Version = "1.2.3";
    }
}
