using System.Diagnostics.CodeAnalysis;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.WinDivert.Utils.Interfaces
{
    public interface IWinDivertLocator
    {
        /// <summary>
        /// Name of the driver service whose ImagePath is changed.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "North public interface has different stratagy")]
        string ServiceName { get; }

        /// <summary>
        /// Replace default reg location on a new one.
        /// New value should contain dir where "WinDivert.sys" is located. 
        /// Return previous value
        /// </summary>
        /// <returns>Previous WinDivert driver location</returns>
        string StoreNewLocation(string directoryOfWindivertSys);

        /// <summary>
        /// Writes previousLocation back as ImagePath; null is written as an empty string.
        /// </summary>
        void RestoreLocation(string previousLocation);

        ServiceDescriptor GetAsService();

        /// <summary>
        /// Directory of the current driver file, or empty when ImagePath is unset.
        /// </summary>
        string GetCurrentInstallDirectory();
    }
}
