using System;

namespace LorbeRel.WinDivert.Utils.Interfaces
{
    /// <summary>
    /// Implemented by the obsolete executor, which restores the previous driver location after the
    /// action.
    /// </summary>
    public interface IInstanceSafeWinDivertExecutor
    {
        /// <summary>
        /// Execute WinDivert requiring acion with ensuring only one WinDivert instance will be setup for defined action
        /// </summary>
        /// <param name="act">User action to execute</param>
        void Execute(Action act, string driverLocation);
    }
}
