using System;

namespace LorbeRel.WinDivert.Utils.Interfaces
{
    public interface IInstanceSafeWinDivertInteractor
    {
        /// <summary>
        /// Execute WinDivert requiring acion with ensuring only one WinDivert instance will be setup for defined action
        /// </summary>
        /// <param name="act">User action to execute</param>
        void ExecuteAction(Action act, string driverLocation);

        /// <summary>
        /// Stops the driver service and clears its ImagePath under the same cross-process lock.
        /// </summary>
        void RemoveWinDivert();
    }
}
