/*
 * Concrete settings class with a Default factory. Default releases the driver after every action
 * and points to Drivers\NDivert.sys beside the executing assembly.
 */
using System;
using System.Reflection;
using Path = System.IO.Path;

namespace BrareVan.Liberation.PacketDivert.Models
{
    public class PacketDivertManagerConfiguration : IPacketDivertManagerConfiguration
    {
        public bool ReleaseDriverAfterEveryAction { get; set; }

        public string DriverSysPath { get; set; }

        /// <summary>
        /// Each read builds a new instance, so changing one returned object never affects later
        /// Default reads.
        /// </summary>
        public static IPacketDivertManagerConfiguration Default
        {
            get
            {
                return new PacketDivertManagerConfiguration()
                {
                    ReleaseDriverAfterEveryAction = true,
                    DriverSysPath = Path.Combine(GetCurrentPath(), "Drivers", "NDivert.sys")
                };
            }
        }

        private static string GetCurrentPath()
        {
            var exePath = Assembly.GetExecutingAssembly().Location;
            // Removes the file name by string replacement, e.g. C:\app\x.dll becomes C:\app\ with
            // its trailing separator kept, ready for Path.Combine.
            return exePath.Replace(Path.GetFileName(exePath), string.Empty);
        }
    }
}
