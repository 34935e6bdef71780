/*
 * Runs an action with a given driver location set, guarded across instances.
 */
using System;
using BrareVan.CaldeTo.Utils.Model;

namespace BrareVan.CaldeTo.Utils.Interfaces
{
    public interface IInstanceSafeWinDivertExecutor
    {
        void Execute(Action act, string driverLocation);
    }
}
